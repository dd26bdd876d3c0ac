using UnityEngine;

/// <summary>
/// The player's ship: follows the pointer along x and tracks the grid column it is under.
/// </summary>
public class ShooterCtrl : MonoBehaviour {

	public GlobalConstants.Coord shootCoord;
	public GameObject bornPoint;

	public GameObject cubesRoot;
	public GameObject body;
	public GameObject rocketFire;
	public GameObject sparks;
	public GameObject explosion;

	private GameCtrl _gameCtrl;
	private CubeRootCtrl _cubeRootCtrl;

	void Start () {
		_gameCtrl = GameObject.FindWithTag("GameCtrl").GetComponent<GameCtrl>();
		_cubeRootCtrl = cubesRoot.GetComponent<CubeRootCtrl>();
	}

	void Update () {
		if(Input.GetMouseButton(0)){
			Vector3 pos = this.transform.position;
			pos.x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
			this.transform.position = pos;
		}

		// GridMaxY changes from stage 4 on, so it is read every frame.
		float localX = cubesRoot.transform.InverseTransformPoint(this.transform.position).x;
		shootCoord.y = Mathf.Clamp(Mathf.RoundToInt(localX / _cubeRootCtrl.cubeOffsetLocal), 0, _gameCtrl.GridMaxY - 1);
	}

	public void Explose(){
		body.SetActive(false);
		explosion.SetActive(true);
	}

	public void ShowRocketFire(){
		rocketFire.SetActive(true);
	}

	public void ShowSparks(){
		sparks.SetActive(true);
	}
}
