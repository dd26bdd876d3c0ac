// Stand-in for the NGUI UI library: widgets keep their state (nothing is drawn), buttons run their
// delegates, tweens move over time, AddChild copies a prefab under a parent.
using System.Collections.Generic;
using UnityEngine;

public class UISprite : MonoBehaviour {
	public string spriteName;
	public Color color = Color.white;
	public float fillAmount = 1;
	public bool invert;
}

public class UILabel : MonoBehaviour {
	public string text;
}

public class UIRoot : MonoBehaviour {
	public int activeHeight;
}

public class UIButton : MonoBehaviour {
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick () {
		if (enabled) EventDelegate.Execute(onClick);
	}
}

public class EventDelegate {
	public delegate void Callback();

	Callback _callback;

	public EventDelegate (Callback g_callback) {
		_callback = g_callback;
	}

	// Calls the public method of that name on the target.
	public EventDelegate (MonoBehaviour g_target, string g_methodName) {
		_callback = () => g_target.GetType().GetMethod(g_methodName).Invoke(g_target, null);
	}

	public void Execute () {
		_callback();
	}

	public static void Execute (List<EventDelegate> g_list) {
		foreach (EventDelegate d in g_list.ToArray()) d.Execute();
	}
}

/// <summary>
/// An enabled tween plays toward its direction's end over duration seconds, then disables itself.
/// </summary>
public abstract class UITweener : MonoBehaviour {
	public float duration = 1;
	public float factor;
	public AnimationOrTween.Direction direction = AnimationOrTween.Direction.Forward;

	public void PlayForward () { Play(AnimationOrTween.Direction.Forward); }

	public void PlayReverse () { Play(AnimationOrTween.Direction.Reverse); }

	void Play (AnimationOrTween.Direction g_direction) {
		direction = g_direction;
		enabled = true;
	}

	void Update () {
		// Progress here is linear and ends at the end point; NGUI's tweener also has an easing
		// curve, loop and ping-pong styles, a delay and onFinished callbacks, none of which this
		// stub has.
		factor = Mathf.Clamp01(factor + (int)direction * Time.deltaTime / duration);
		OnUpdate(factor);
		if (factor == (direction == AnimationOrTween.Direction.Forward ? 1 : 0)) enabled = false;
	}

	protected abstract void OnUpdate (float g_factor);
}

public class TweenPosition : UITweener {
	public Vector3 from, to;
	protected override void OnUpdate (float g_factor) { transform.localPosition = Vector3.Lerp(from, to, g_factor); }
}

public class TweenRotation : UITweener {
	public Vector3 from, to;
	protected override void OnUpdate (float g_factor) { transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, g_factor)); }
}

public class TweenAlpha : UITweener {
	public float from, to, value;
	/// <summary>
	/// Only this field changes; NGUI's TweenAlpha applies the value to the widget's or panel's
	/// alpha.
	/// </summary>
	protected override void OnUpdate (float g_factor) { value = Mathf.Lerp(from, to, g_factor); }
}

public static class NGUITools {
	public static GameObject AddChild (GameObject g_parent, GameObject g_prefab) {
		// Unlike NGUI, whose AddChild also gives the child its parent's layer, this stub leaves
		// the layer as the prefab had it.
		GameObject go = (GameObject)Object.Instantiate(g_prefab, Vector3.zero, Quaternion.identity);
		go.transform.parent = g_parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}
}
