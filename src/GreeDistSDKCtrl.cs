using UnityEngine;

public class GreeDistSDKCtrl : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GameObject sdk = GameObject.Find("GreeDistSDK");

        // Another GreeDistSDK object makes this one a duplicate. Only the survivor sets the user
        // id.
        if (sdk != null && sdk != this.gameObject) {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);

        // ユーザIDセット
        string userId = "user00";
        GreeServiceTracker.ServiceTracker.SetUserId(userId);
    }
}
