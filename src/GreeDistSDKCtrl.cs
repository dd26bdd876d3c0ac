/*
 * Keeps a single persistent tracker object and gives the service tracker a fixed user ID on start.
 */
using UnityEngine;

public class GreeDistSDKCtrl : MonoBehaviour {

	// Use this for initialization
	void Start () {
        if (FindObjectsOfType(typeof(GreeDistSDKCtrl)).Length > 1) {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);

        // ユーザIDセット
        string userId = "user00";
        GreeServiceTracker.ServiceTracker.SetUserId(userId);
    }
}
