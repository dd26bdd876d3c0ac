using UnityEngine;

/// <summary>
/// Spins the planet about its own up axis; the time item slows it down.
/// </summary>
public class EarthCtrl : MonoBehaviour {

	public float normalSpeed;
	public float slowSpeed;

	private float _speed;

	void Awake () {
		_speed = normalSpeed;
	}

	void Update () {
		this.transform.RotateAround(this.transform.position, this.transform.up, _speed * Time.deltaTime);
	}

	public void SlowDown(){
		_speed = slowSpeed;
	}

	public void SpeedUp(){
		_speed = normalSpeed;
	}
}
