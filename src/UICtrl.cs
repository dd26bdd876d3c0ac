/*
 * Shows HUD state pushed in by game code: queue, gauge, clear rate, combo and item banners change
 * on call. Each frame Update refills the time bar over the current stage's cubeComingInterval
 * unless it is stopped. Timed elements are hidden again by a coroutine. GlobalCtrl is found on
 * first use, so calls may arrive before this object's own setup.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// In-game NGUI display: cube queue, gauge, clear rate, combo, item icons, time bar and panels.
/// </summary>
public class UICtrl : MonoBehaviour {

	public UISprite[] queueSprites;

	public UISprite gauge;
	public GameObject btnGauge;
	public GameObject gaugeBreath;
	public GameObject gaugeBreathLv2;
	public GameObject gaugeBreathLv3;

	public UILabel rez;

	public UILabel combo;
	public float comboShowTime;

	public GameObject itemBarGauge;
	public GameObject itemBarSame;
	public GameObject itemBarTime;
	public float itemBarShowTime;

	public UISprite timeBar;

	public GameObject btnPause;
	public GameObject pausePanel;
	public GameObject gameClear;
	public GameObject gameOver;
	public GameObject help;
	public GameObject[] tutorials;
	public GameObject[] playObjects;

	private GlobalCtrl _glCtrl;
	private int _clearCubeNum;
	private float _timeBarElapsed;
	private bool _timeBarStoped;

	void Update () {
		if(_timeBarStoped){
			return;
		}

		// The interval is read every frame, so a new stage's interval applies at once.
		float interval = GetGlobalCtrl().currentStage.cubeComingInterval;
		_timeBarElapsed += Time.deltaTime;
		// Elapsed time wraps: with interval 12, 11.9 plus 0.2 becomes 0.1, so the bar empties and
		// refills once per interval.
		_timeBarElapsed = _timeBarElapsed % interval;
		timeBar.fillAmount = _timeBarElapsed / interval;
	}

	// GameCtrl calls into this class from its own Start, which may run before ours.
	private GlobalCtrl GetGlobalCtrl(){
		if(_glCtrl == null){
			_glCtrl = GameObject.FindWithTag("GlobalCtrl").GetComponent<GlobalCtrl>();
		}
		return _glCtrl;
	}

	public void UpdateCubeQueue(ArrayList g_queue){
		// Copies only as many entries as both lists hold; sprites past the queue's length keep
		// their old name. Each entry is a boxed CubeType whose enum name becomes the sprite name.
		for(int i = 0; i < queueSprites.Length && i < g_queue.Count; i++){
			queueSprites[i].spriteName = ((GlobalConstants.CubeType)g_queue[i]).ToString();
		}
	}

	public void UpdateGuage(int g_level){
		// Levels 0 to 4 map to fill 0 to 1, so level 2 fills half.
		gauge.fillAmount = g_level / 4f;
	}

	public void DisableGuage(){
		btnGauge.GetComponent<UIButton>().enabled = false;
	}

	public void EnableGuage(){
		btnGauge.GetComponent<UIButton>().enabled = true;
	}

	public void ShowGaugeBreath(){
		gaugeBreath.SetActive(true);
	}

	public void StopGaugeBreath(){
		gaugeBreath.SetActive(false);
	}

	public void ShowGaugeBreathLv2(){
		gaugeBreathLv2.SetActive(true);
	}

	public void StopGaugeBreathLv2(){
		gaugeBreathLv2.SetActive(false);
	}

	public void ShowGaugeBreathLv3(){
		gaugeBreathLv3.SetActive(true);
	}

	public void StopGaugeBreathLv3(){
		gaugeBreathLv3.SetActive(false);
	}

	/// <summary>
	/// Must be called with a nonzero count before UpdateGameRez, which divides by it.
	/// </summary>
	public void InitGameRez(int g_clearCubeNum){
		_clearCubeNum = g_clearCubeNum;
		UpdateGameRez(0);
	}

	public void UpdateGameRez(int g_clearNum){
		// The percentage is an integer, rounded down: 13 of 40 gives 1300 / 40 = 32%.
		rez.text = (g_clearNum * 100 / _clearCubeNum) + "%";
	}

	public void ShowCombo(Vector3 g_pos, int g_combo){
		combo.transform.localPosition = g_pos;
		combo.text = g_combo + " Combo";
		StartCoroutine(ShowForSeconds(combo.gameObject, comboShowTime));
	}

	public void ShowItemBarGauge(){
		StartCoroutine(ShowForSeconds(itemBarGauge, itemBarShowTime));
	}

	public void ShowItemBarSame(){
		StartCoroutine(ShowForSeconds(itemBarSame, itemBarShowTime));
	}

	public void ShowItemBarTime(float g_duration){
		// The item's duration is used here instead of itemBarShowTime.
		StartCoroutine(ShowForSeconds(itemBarTime, g_duration));
	}

	/// <summary>
	/// Each call runs its own coroutine, which hides the object when that call's wait ends.
	/// </summary>
	private IEnumerator ShowForSeconds(GameObject g_obj, float g_time){
		g_obj.SetActive(true);
		yield return new WaitForSeconds(g_time);
		g_obj.SetActive(false);
	}

	public void StopTimeBar(){
		// Elapsed time is kept while stopped, so resuming continues the bar from where it stopped.
		_timeBarStoped = true;
	}

	public void ResumeTimeBar(){
		_timeBarStoped = false;
	}

	/// <summary>
	/// Hides every tutorial and the help panel, then activates the earth, shooter and shoot button.
	/// </summary>
	public void ShowGameObject(){
		foreach(GameObject tutorial in tutorials){
			tutorial.SetActive(false);
		}
		help.SetActive(false);
		foreach(GameObject obj in playObjects){
			obj.SetActive(true);
		}
	}

	// Stage numbers start at 1, so stage n shows tutorials[n-1].
	public void StartToShowTutorial(){
		tutorials[GetGlobalCtrl().currentStage.stageNum - 1].SetActive(true);
	}

	public void StartToShowHelp(){
		help.SetActive(true);
	}

	public void ShowGameClear(){
		gameClear.SetActive(true);
	}

	public void ShowGameOver(){
		gameOver.SetActive(true);
	}

	public void DisablePauseMenu(){
		// Only the UIButton component is disabled; the button object stays visible.
		btnPause.GetComponent<UIButton>().enabled = false;
	}

	public void HideGamePause(){
		pausePanel.SetActive(false);
	}
}
