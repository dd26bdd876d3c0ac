using UnityEngine;

public class IndicatorBallCtrl : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        // Turns one degree per frame about its own up axis, so 60 fps gives 60 degrees a second.
        this.transform.RotateAround(this.transform.position, this.transform.up, 1.0f);
	}
}
