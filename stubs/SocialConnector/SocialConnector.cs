// Stand-in for the share plug-in: the phone's share sheet is not rebuilt; it prints what would be shared.
public static class SocialConnector {
	public static void Share (string g_text, string g_url) {
		UnityEngine.Host.Print("share: " + g_text + " " + g_url);
	}
}
