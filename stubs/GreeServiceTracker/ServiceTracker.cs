// Stand-in for the tracking service SDK: nothing is sent anywhere; it keeps the user id and prints it.
namespace GreeServiceTracker {
	public static class ServiceTracker {
		public static string userId;

		public static void SetUserId (string g_userId) {
			userId = g_userId;
			UnityEngine.Host.Print("tracker user id: " + g_userId);
		}
	}
}
