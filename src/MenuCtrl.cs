/*
 * Runs the stage-select menu, locking and unlocking the StarCtrl stars as the sidebar, the paged
 * tutorial or a level load takes over input. A click on a star reaches StartStage through SetStar,
 * which stores the chosen stage in GlobalCtrl and loads the game scene. Each tutorial page turn
 * runs two coroutines one frame apart, ChangePage and NextPageCome. _onChangingPage blocks any new
 * turn until the second coroutine ends. Update turns horizontal drags into page turns while the
 * tutorial is open.
 */
using UnityEngine;
using System.Collections;

public class MenuCtrl : MonoBehaviour {
	public GameObject stars;
	public GameObject sideBar;
	public GameObject loadingScene;
	public GameObject menuBtn;

	public GameObject tutorial;
	/// <summary>
	/// Frames per page turn; both page coroutines divide by it.
	/// </summary>
	public int pageChangeSteps;
	/// <summary>
	/// ShowHelp sets this to 13, so both page arrays need at least that many slots.
	/// </summary>
	public int pageCount;
	public GameObject[] tutorialPages;
	public GameObject[] tutorialPagesCircles;
	public GameObject btnClose;
	public GameObject btnNextPage;
	public GameObject btnPrePage;

	public GameObject tutorialUI;
	public GameObject pageCirclePrefab;

	GameObject _star;
	bool _inited = false;
	Vector3 _mousePosBegin;
	GlobalCtrl _glCtrl;
	int _currentPage;
	/// <summary>
	/// Direction of the running turn, read by both coroutines; true means back one page.
	/// </summary>
	bool _prePage;
	bool _onTutorial;
	bool _onChangingPage;
	bool _menuShown;


	void Start () {
		_glCtrl = GameObject.FindWithTag("GlobalCtrl").GetComponent<GlobalCtrl>();

		_currentPage = 0;
		_prePage = false;
		_onTutorial = false;
		_onChangingPage = false;
		_menuShown = false;
	}

	/// <summary>
	/// Clearing tutorial0 lets StartToShowTutorial pass its check. Only page 0 is left fully
	/// filled.
	/// </summary>
	public void ShowHelp () {
		// set tutorial 0
		_glCtrl.user.tutorial0 = 0;

		pageCount = 13;
		_currentPage = 0;
		// set pages
		for (int i=0; i<pageCount; i++) {
			if (i == 0) {
				tutorialPages[i].GetComponent<UISprite>().fillAmount = 1;
			} else {
				tutorialPages[i].GetComponent<UISprite>().fillAmount = 0;
			}
		}

		StartToShowTutorial ();
	}

	/// <summary>
	/// Locks every star and the menu button, then closes the sidebar. The sidebar leaves them
	/// locked because _onTutorial is already set.
	/// </summary>
	public void StartToShowTutorial () {
		if (_glCtrl.user.tutorial0 != 0) {
			return;
		}
		_onTutorial = true;
		tutorial.SetActive (true);
		tutorial.GetComponent<TweenAlpha>().PlayForward();

		StarCtrl[] childs = stars.GetComponentsInChildren<StarCtrl> ();
		foreach (StarCtrl child in childs) {
			child.enabled = false;
		}
		menuBtn.GetComponent<UIButton>().enabled = false;
		SidebarBack();

		btnPrePage.SetActive (false);
		if (pageCount > 1) {
			btnNextPage.SetActive (true);
		} else {
			btnNextPage.SetActive (false);
		}

		// add pagecircles
		for (int i=0; i<pageCount; i++) {
			GameObject circle = NGUITools.AddChild (tutorialUI, pageCirclePrefab);
			Vector3 localPos = circle.transform.localPosition;
			// Integer division centres the row: for 13 pages, 13 / 2 is 6, so x = 22 * i - 132,
			// from -132 to 132.
			localPos.x = (i + 1) * 22 - pageCount / 2 * 22 - 22;
			localPos.y = -260;
			circle.transform.localPosition = localPos;
			if (i == 0) {
				circle.GetComponent<UISprite>().spriteName = "pagecircle_on";
			} else {
				circle.GetComponent<UISprite>().spriteName = "pagecircle_off";
			}
			if (tutorialPagesCircles[i] != null) {
				Destroy(tutorialPagesCircles[i]);
			}
			tutorialPagesCircles[i] = circle;
		}
	}

	/// <summary>
	/// Reopens only stars up to the user's reached stage.
	/// </summary>
	public void EndShowingTutorial () {
		_onTutorial = false;

		StarCtrl[] childs = stars.GetComponentsInChildren<StarCtrl> ();
		foreach (StarCtrl child in childs) {
			if (child.stageNum <= _glCtrl.user.stage) {
				child.enabled = true;
			}
		}

		menuBtn.GetComponent<UIButton>().enabled = true;

		tutorial.SetActive (false);
		_glCtrl.SetTutorial (0);
	}

	public void BtnShowNextPage () {
		if (_onChangingPage) {
			return;
		}
		_prePage = false;
		StartCoroutine (ChangePage ());
	}

	public void BtnShowPrePage () {
		if (_onChangingPage) {
			return;
		}

		_prePage = true;
		StartCoroutine (ChangePage ());
	}

	/// <summary>
	/// With pageChangeSteps 10, step 1 gives fillAmount 0.9 and shifts the page 38 units (380 *
	/// 0.1), left going forward and right going back. It ends empty, and its position is restored
	/// for its next fill.
	/// </summary>
	IEnumerator ChangePage () {
		_onChangingPage = true;

		UISprite pageCurrent = tutorialPages [_currentPage].GetComponent<UISprite> ();
		// set pageCurrent invert
		if (_prePage) {
			pageCurrent.invert = false;
		} else {
			pageCurrent.invert = true;
		}
		Vector3 oldPos = pageCurrent.transform.localPosition;

		// change size of pageCurrent
		int step = 0;
		// _currentPage changes only when NextPageCome ends, so both coroutines index from the same
		// page.
		StartCoroutine (NextPageCome());
		while (step < pageChangeSteps) {
			step ++;
			pageCurrent.fillAmount = (float)(pageChangeSteps - step) / pageChangeSteps;
			if (!_prePage) {
				Vector3 localPos = pageCurrent.transform.localPosition;
				localPos.x = oldPos.x - 380 * (1-pageCurrent.fillAmount);
				pageCurrent.transform.localPosition = localPos;
			} else {
				Vector3 localPos = pageCurrent.transform.localPosition;
				localPos.x = oldPos.x + 380 * (1-pageCurrent.fillAmount);
				pageCurrent.transform.localPosition = localPos;
			}
			yield return new WaitForEndOfFrame ();
		}

		pageCurrent.transform.localPosition = oldPos;
	}

	/// <summary>
	/// Fills the neighbouring page from 1/pageChangeSteps up to full while sliding it in from 380
	/// units away. It then moves the lit circle and steps _currentPage. The arrows are hidden at
	/// the first and last page.
	/// </summary>
	IEnumerator NextPageCome () {
		// wait 1 frame
		int count = 0;
		while (count < 1) {
			yield return new WaitForEndOfFrame ();
			count ++;
		}

		// set pageNext invert
		UISprite pageNext;
		if (_prePage) {
			pageNext = tutorialPages [_currentPage - 1].GetComponent<UISprite> ();
			pageNext.invert = true;
		} else {
			pageNext = tutorialPages [_currentPage + 1].GetComponent<UISprite> ();
			pageNext.invert = false;
		}
		Vector3 oldPos = pageNext.transform.localPosition;
		
		// change size of pageNext
		int step = 0;
		while (step < pageChangeSteps) {
			step ++;
			pageNext.fillAmount = (float)step / pageChangeSteps;
			if (!_prePage) {
				Vector3 localPos = pageNext.transform.localPosition;
				localPos.x = oldPos.x + 380 * (1-pageNext.fillAmount);
				pageNext.transform.localPosition = localPos;
			} else {
				Vector3 localPos = pageNext.transform.localPosition;
				localPos.x = oldPos.x - 380 * (1-pageNext.fillAmount);
				pageNext.transform.localPosition = localPos;
			}
			yield return new WaitForEndOfFrame ();
		}

		pageNext.transform.localPosition = oldPos;

		// set current page
		if (_prePage) {
			pageNext.invert = false;
			tutorialPagesCircles[_currentPage].GetComponent<UISprite>().spriteName = "pagecircle_off";
			tutorialPagesCircles[_currentPage - 1].GetComponent<UISprite>().spriteName = "pagecircle_on";
			_currentPage --;
		} else {
			pageNext.invert = true;
			tutorialPagesCircles[_currentPage].GetComponent<UISprite>().spriteName = "pagecircle_off";
			tutorialPagesCircles[_currentPage + 1].GetComponent<UISprite>().spriteName = "pagecircle_on";
			_currentPage ++;
		}

		// set buttons
		if (_currentPage > 0) {
			btnPrePage.SetActive(true);
		} else {
			btnPrePage.SetActive(false);
		}
		
		if (_currentPage < pageCount - 1) {
			btnNextPage.SetActive (true);
		} else {
			btnNextPage.SetActive (false);
		}

		// finish changing page
		_onChangingPage = false;
	}

	/// <summary>
	/// Runs once: starts the star rotation tweens and removes FirstTouch.
	/// </summary>
	public void StartToShow () {
		if (_inited) return;
		TweenRotation[] l_stars = stars.transform.GetComponentsInChildren<TweenRotation> ();
		foreach (TweenRotation star in l_stars) {
			star.enabled = true;
			_inited = true;
		}
		Destroy (GameObject.Find ("FirstTouch"));
	}

	/// <summary>
	/// Toggles the sidebar, locking stars while it is out.
	/// </summary>
	public void ShowMenu () {
		if (!_menuShown) {
			// show menu
			sideBar.GetComponent<TweenPosition>().PlayForward();
			EnableStages(false);
			_menuShown = true;
		} else {
			sideBar.GetComponent<TweenPosition>().PlayReverse();
			EnableStages(true);
			_menuShown = false;
		}
	}

	/// <summary>
	/// Disabling hits every star; enabling only those with stageNum at most the user's stage.
	/// </summary>
	public void EnableStages (bool enable) {
		StarCtrl[] childs = stars.GetComponentsInChildren<StarCtrl>();
		foreach (StarCtrl child in childs) {
			if (enable) {
				if (child.stageNum <= _glCtrl.user.stage) {
					child.enabled = enable;
				}
			} else {
				child.enabled = enable;
			}
		}
	}

	/// <summary>
	/// _star must be set by SetStar first. Stages are 1-based, so stage 1 maps to stages[0].
	/// </summary>
	public void StartStage () {
		// set scene
		StarCtrl starCtrl = _star.GetComponent<StarCtrl>();

		GlobalCtrl glCtrl = GameObject.Find ("GlobalCtrl").GetComponent<GlobalCtrl> ();
		glCtrl.currentStage = glCtrl.stages [starCtrl.stageNum - 1];

		EnableStages (false);
		menuBtn.GetComponent<UIButton> ().enabled = false;
		
		StartCoroutine(MyLoadLevel());
	}

	/// <summary>
	/// Shows the loading overlay and polls the async load each frame.
	/// </summary>
	IEnumerator MyLoadLevel() {
		loadingScene.SetActive (true);
		AsyncOperation async = Application.LoadLevelAsync("MainGame");  
		
		while (!async.isDone) {
			yield return new WaitForEndOfFrame();
		}
		Debug.Log ("Loading complete");
	}

	public void SidebarBack () {
		sideBar.GetComponent<TweenPosition>().PlayReverse();
		_menuShown = false;

		if (!_onTutorial) {
			EnableStages (true);
			menuBtn.GetComponent<UIButton> ().enabled = true;
		}
	}

	/// <summary>
	/// During the tutorial, a drag of over 80 pixels left turns forward and one of over 80 right
	/// turns back, each only while its arrow shows.
	/// </summary>
	void Update () {
		if (Input.GetMouseButtonDown (0)) {
			_mousePosBegin = Input.mousePosition;
		}
		if (Input.GetMouseButtonUp (0)) {
			if (!_onTutorial) {
				return;
			}
			if (Input.mousePosition.x - _mousePosBegin.x < - 80 && btnNextPage.activeInHierarchy) {
				BtnShowNextPage();
			}
			if (Input.mousePosition.x - _mousePosBegin.x > 80 && btnPrePage.activeInHierarchy) {
				BtnShowPrePage();
			}
		}
	}

	public void SetStar (GameObject g_star) {
		_star = g_star;
	}

	public void StartReview () {
		Application.OpenURL ("https://play.google.com/store/apps/details?id=APP_ID_PLACEHOLDER");
	}

	public void StartShare () {
		SocialConnector.Share ("Check out Debris Porter!", "https://play.google.com/store/apps/details?id=APP_ID_PLACEHOLDER");
	}
}
