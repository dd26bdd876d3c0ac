// Stand-in for the iTween animation library: MoveTo moves an object to a position over a time,
// frame by frame, with "easeInOutSine" easing (any other easetype: linear).
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	Vector3 _from, _to;
	float _time, _elapsed;
	bool _local, _sine;

	// A second MoveTo on the same object replaces the first.
	public static void MoveTo (GameObject g_target, Hashtable g_args) {
		iTween tween = g_target.GetComponent<iTween>() ?? g_target.AddComponent<iTween>();
		tween._local = g_args.ContainsKey("islocal") && (bool)g_args["islocal"];
		tween._to = (Vector3)g_args["position"];
		tween._time = g_args.ContainsKey("time") ? System.Convert.ToSingle(g_args["time"]) : 1;
		tween._sine = "easeInOutSine".Equals(g_args["easetype"]);
		tween._from = tween._local ? g_target.transform.localPosition : g_target.transform.position;
		tween._elapsed = 0;
	}

	void Update () {
		_elapsed += Time.deltaTime;
		float t = _time > 0 ? Mathf.Clamp01(_elapsed / _time) : 1;
		if (_sine) t = -0.5f * ((float)System.Math.Cos(System.Math.PI * t) - 1);
		Vector3 p = Vector3.Lerp(_from, _to, t);
		if (_local) transform.localPosition = p; else transform.position = p;
		if (_elapsed >= _time) Destroy(this);
	}
}
