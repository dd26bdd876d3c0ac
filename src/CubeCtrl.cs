using UnityEngine;

/// <summary>
/// One cube of the grid or the cube the ship is about to shoot.
/// </summary>
public class CubeCtrl : MonoBehaviour {

	public GlobalConstants.CubeType type;
	public GlobalConstants.Coord coord;

	public Texture[] cubeTextures;
	public BoxCollider obsticleCollider;
	public GameObject gaugeEffect;
	public GameObject[] destroyEffects;
	public float effectLifeTime;

	private bool _userCube;

	void Awake () {
		_userCube = false;
	}

	public void SetType(GlobalConstants.CubeType g_type){
		this.type = g_type;
		this.renderer.material.SetTexture("_MainTex", cubeTextures[(int)g_type]);
	}

	public void SetCoord(GlobalConstants.Coord g_coord){
		this.coord = g_coord;
	}

	public void SetUserCube(){
		_userCube = true;
	}

	public void EnableObsticleCollider(){
		obsticleCollider.enabled = true;
	}

	public void DisableObsticleCollider(){
		obsticleCollider.enabled = false;
	}

	public void TriggerGauge(){
		gaugeEffect.SetActive(true);
	}

	// g_size picks the effect: 0 small, 1 medium, 2 large.
	public void DestroyCube(int g_size){
		GameObject effect = (GameObject)Instantiate(destroyEffects[g_size], this.transform.position, Quaternion.identity);
		Destroy(effect, effectLifeTime);
		Destroy(this.gameObject);
	}

	void OnTriggerEnter(Collider g_col){
		// Only a cube in flight hits obstacles: GameCtrl enables its collider for the shot and
		// disables it again when the cube lands in the grid.
		if(_userCube == false || obsticleCollider.enabled == false){
			return;
		}

		string colTag = g_col.gameObject.tag;
		if(colTag == "Meteor" || colTag == "CommonShip" || colTag == "UFO"){
			GameObject.FindWithTag("GameCtrl").GetComponent<GameCtrl>().ObsticleStopShoot();
		}
	}
}
