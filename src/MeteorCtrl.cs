using UnityEngine;

/// <summary>
/// Meteor obstacle that can be frozen and released by pause and the time item.
/// </summary>
public class MeteorCtrl : MonoBehaviour {

	private Vector3 _oldSpeed;
	private bool _stoped;

	void Awake () {
		_stoped = false;
	}

	public void StopMoving(){
		// A second call in a row stores zero, so pair each stop with one resume.
		_oldSpeed = this.rigidbody.velocity;
		this.rigidbody.velocity = Vector3.zero;
		_stoped = true;
	}

	public void ResumeMoving(){
		if(_stoped == true){
			this.rigidbody.velocity = _oldSpeed;
		}

		_stoped = false;
	}
}
