/*
 * Marks the user's current stage with HomeSign and greys and locks stars beyond it. Clicking an
 * unlocked star plays a sound and passes the star to MenuCtrl to start its stage.
 */
using UnityEngine;

public class StarCtrl : MonoBehaviour {
	public int stageNum;
	[HideInInspector]
	public bool enabled;

	MenuCtrl _menuCtrl;

	void Start () {
		GlobalCtrl glCtrl = GameObject.FindWithTag("GlobalCtrl").GetComponent<GlobalCtrl>();

		if (stageNum == glCtrl.user.stage) {
			transform.Find("HomeSign").gameObject.SetActive(true);
		}

		if (stageNum > glCtrl.user.stage) {
			enabled = false;
		} else {
			enabled = true;
		}

		if (!enabled) {
			GetComponent<UISprite>().color = new Color(0.4f, 0.4f, 0.4f);
			GetComponent<UIButton>().enabled = false;
		}
	}

	void OnClick () {
		if (!enabled) {
			return;
		}
		GameObject.Find ("SoundCtrl").GetComponent<MenuSoundCtrl> ().PlaySEButton ();
		_menuCtrl = GameObject.Find ("MenuCtrl").GetComponent<MenuCtrl> ();
		_menuCtrl.SetStar (gameObject);

		_menuCtrl.StartStage ();
	}
}
