/*
 * Runs one stage of a cube-shooting match game in Unity. Start builds the cube grid, the shot
 * queue and the first shot cube from the stage settings held by GlobalCtrl. Update adds a new row
 * to the grid at a set interval. A shot moves the current cube into the grid over several frames,
 * then UpdateCubeGridProcess keeps clearing same-type groups of three or more (or gauge-shaped
 * areas), dropping the cubes above into the gaps and counting combos until a pass clears nothing;
 * after that the queue advances, the loss and music rows are checked and the stage target is
 * tested. Flags such as _onShooting, _onBack, _pause, _timeStoped and _gameEnd are shared between
 * Update, the coroutines and the public methods that other controllers call, and they keep timed
 * work from overlapping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Expects UICtrl and ItemsCtrl on the same GameObject, an object tagged GlobalCtrl, and scene
/// objects named SoundCtrl and "UI Root". All of these are looked up in Start.
/// </summary>
public class GameCtrl : MonoBehaviour {

	/// <summary>
	/// Copied into _currentHp in Awake, so changing it during play has no effect on the running
	/// stage.
	/// </summary>
	public int hp;//玩家生命值
	public int GridMaxX;//cube矩阵行数
	public int GridMaxY;	//cube矩阵列数
	public int CubeQueueSize;//（特效）cube队列长度
	public int cubeBackLines;//退行Cube回收设置
	public int shootCubeSteps;//Cube飞行步骤
	public float cubeMoveTime;	//cube一次移动所需时间
	public float addCubeLineTime;//Cube添加一行时间
	public float cubeDestroyTime;//Cube回收时间
	public float gameClearPrepareTime;//用户获得胜利后飞船准备时间
	public float gameClearShootTime;//用户获得胜利后飞船飞行时间	
	public float itemGenerationDelay;//游戏开始后道具产生延迟
	public float itemTimeDuration;//道具时间较慢持续时间
	/// <summary>
	/// Read at indexes 0 to 3 as ascending thresholds: a clear count above entry i and at most
	/// entry i+1 gives gauge level i+1, and a count above entry 3 gives level 4.
	/// </summary>
	public int[] gaugeLevelNum;//四档Gauge需到达到个数
	/// <summary>
	/// Indexed by _combo-1 in UpdateCombo, so it needs one entry for each clearing pass the longest
	/// chain can reach.
	/// </summary>
	public float[] comboCoeff;//Combo系数
	public int bgmChangeLine;//播放背景音乐变化2的置底线数
	public int newGridMaxX;//新cube矩阵最大行数
	public int newGridMaxY;//新cube矩阵最大列数
	public GameObject newCubePrefab;//新Cube预制物
	public Vector3 newCubeRootPos;
	public float newCubeRootOffset;//cube间距
	public GameObject baseLine;//普通基线
	public GameObject newBaseLine;//新基线
	public int newBgmChangeLine;//新背景音乐变化2的置底线数
    public GameObject deadLine;//游戏中道具下死亡线
    public Texture[] starTexture;//星球外表皮贴图
    public Texture[] starNormalMap;//星球外表皮法线贴图
	
	[HideInInspector] public UIRoot uiRoot;//UIRoot变量
	[HideInInspector] public float uiWidth;//当前Screen对应UI的宽度
	[HideInInspector] public float uiHight;//当前screen对应UI的高度
	
	public GameObject cubePrefab;	//Cube预制物

	public GameObject earth;	//地球对象
	public GameObject gamePlane;//地图节点
	public GameObject cubesRoot;	//Cube组节点
	public GameObject shooter;	//飞船对象
	public GameObject warpHole;	//临时2帧特效虫洞对象
	
	/// <summary>
	/// Indexed [row x, column y]. AddBaseLine inserts at row 0 and pushes existing cubes to higher
	/// x, DragDownCubeGrid packs each column toward row 0, and a cube in row GridMaxX-2 loses the
	/// game.
	/// </summary>
	public GameObject[,] cubeGrid;//Cube矩阵
	/// <summary>
	/// Cubes the player has shot that are still in the grid, plus the cube waiting on the shooter.
	/// Each one is a seed for group tests, and it is removed when its cube is destroyed.
	/// </summary>
	public ArrayList userCubeArray;//用户游戏中界面中的cube数组

	/// <summary>
	/// Holds boxed CubeType values. Index 0 is always the type of the cube on the shooter, so
	/// shifting the queue and creating the next cube must happen together.
	/// </summary>
	private ArrayList _cubeQueue;//Cube发射队列
	private GameObject _currentCube;//当前用户发射的cube
	/// <summary>
	/// Created when a shot starts and promoted to _currentCube by GenerateCurrentCubeStep2 once the
	/// shot has been handled.
	/// </summary>
	private GameObject _currentCubeTemp;	//过度cube
	private GlobalCtrl _glCtrl;//全局控制器Controller
	private UICtrl _uiCtrl;//UI控制器Controller	
	private ItemsCtrl _itemsCtrl;//道具控制器Controller	
	private SoundCtrl _soundCtrl;//声音控制器Controller	
    
	/// <summary>
	/// Update does nothing until Start has finished, because Start fills the grid and the
	/// references Update relies on.
	/// </summary>
	private bool _inited;//用以判断时间是否初始化
	private int _currentHp;//用户当前生命值
	private bool _gauge;//用户是否启动Gauge
	/// <summary>
	/// While true, destroyed cubes do not raise _gaugeClearNum. It is set after a gauge shot and
	/// cleared at the start of each grid process.
	/// </summary>
	private bool _resGauge;//底部下落是否清除Gauge	
	private int _gaugeLevel;//Gauge档位
	private int _gaugeClearNum;//Gauge计数
	private int _pureClearNum;//纯正清除计数，不计算Gauge
	/// <summary>
	/// Grows with _pureClearNum and is scaled by combos in the same way, but only _pureClearNum is
	/// compared with the stage target.
	/// </summary>
	private int _grossClearNum;//总共计数，计算Gauge
	/// <summary>
	/// True from ShootCube until UpdateCubeGridEnd or ShootCubeStoped. It blocks new shots and
	/// keeps Update from adding a row.
	/// </summary>
	private bool _onShooting;//是否在发射cube
	private float _timeBeforeShooting;//开始发射cube时间
	/// <summary>
	/// With _timeBeforeShooting, this gives the length of a shot, which is added to _startTime so
	/// the row timer does not run during shots.
	/// </summary>
	private float _timeAfterShooting;//发射cube后时间
	private bool _onBack;//退行时
	/// <summary>
	/// Set by obstacle code and read at each flight step in ShootCubeProcess. It stays set until
	/// ShootCubeStoped clears it, so a call between shots stops the next shot at its first step.
	/// </summary>
	private bool _stopShoot;//是否发射中断
	private bool _onCombine;//Cube是否合并
	private bool _onDestory;//Cube是否销毁
	private bool _onMoveCube;//是否销毁后Cube移动
	private bool _gameEnd;//游戏是否结束
	/// <summary>
	/// Reference time for the row interval. Update adds a row once Time.time - _startTime exceeds
	/// cubeComingInterval, and pauses, shots and the time item move this value forward.
	/// </summary>
	private float _startTime;//用户计时开始时间
	private bool _pause;//暂停
	/// <summary>
	/// True while the time item is active. GamePause and GameBackNormalSpeed check it so that they
	/// do not stop or resume objects that the item already controls.
	/// </summary>
	private bool _timeStoped;//是否在倒时间
	private int _bgmIndex; //当前使用背景音乐编号
	private bool _bgmChanged;	//背景音乐是否播放到底部压力时段
	
	/// <summary>
	/// Number of passes in the current grid process that destroyed cubes. It is reset for each
	/// shot.
	/// </summary>
	private int _combo;	//combo值
	/// <summary>
	/// False after a pause begins. Update shifts _startTime by the paused span on the first
	/// unpaused frame and then sets it back to true.
	/// </summary>
	private bool _timePauseAdded;//是否已加上暂停增加的时间
	private float _timePauseBegin;	//暂停之前的时间

	/// <summary>
	/// Reloads the MainGame scene. Stage choice comes from GlobalCtrl.currentStage, which survives
	/// the reload.
	/// </summary>
	public void RestartGame(){

		Application.LoadLevelAsync("MainGame");//加载游戏主场景
	}

	
	public void BackMenu(){
		Application.LoadLevelAsync("Menu");	//加载选关界面场景
	}

	
	public bool GetGameEnd(){
		return _gameEnd;
	}
	
	
	//游戏完成退出部分
	private void GameEndWin(){

		// Update still calls UpdateShootCoord after this is set, because that call comes before
		// the _gameEnd check.
		_gameEnd = true;	//设置游戏结束布尔值为true，使时间函数Update()停止
		
		//解锁下一关，即将_user.stage加一，user.stage 为玩家已过关卡数目，currentStage为当前关卡的Stage结构体
		if(_glCtrl.user.stage == _glCtrl.currentStage.stageNum){
			_glCtrl.UnclockStage();
		}
		_uiCtrl.ShowGameClear();	//显示过关画面
		_soundCtrl.PlaySEClear();	//播放过关音效

		//销毁用户场内所导有中Item、Meteor、CommonShip、UFO、ShootingStar
		foreach (GameObject item in GameObject.FindGameObjectsWithTag("Item")) {
			_itemsCtrl.DestroyItem(item);
		}		
		foreach (GameObject item in GameObject.FindGameObjectsWithTag("Meteor")) {
			Destroy(item);
		}
		foreach (GameObject item in GameObject.FindGameObjectsWithTag("CommonShip")) {
			Destroy(item);
		}
		foreach (GameObject item in GameObject.FindGameObjectsWithTag("UFO")) {
			Destroy(item);
		}
		foreach (GameObject item in GameObject.FindGameObjectsWithTag("ShootingStar")) {
			Destroy(item);
		}
		
		//销毁一个临时指示message对象
		Destroy(GameObject.Find("Indicator"));


	}
	
	/// <summary>
	/// Sets the same end flag as a win, shows game over and disables the pause menu. Items go
	/// through ItemsCtrl and the other hazard tags are destroyed directly.
	/// </summary>
	private void GameEndLose(){
		
		_gameEnd = true;	//设置游戏结束布尔值为true，使时间函数Update()停止

		shooter.GetComponent<ShooterCtrl>().Explose();	//飞船装在碎裂特效
		_soundCtrl.PlaySECrash();//播放飞船碎裂声音
		
		//销毁用户场内所有道具
		foreach (GameObject item in GameObject.FindGameObjectsWithTag("Item")) {
			_itemsCtrl.DestroyItem(item);
		}		
		foreach (GameObject item in GameObject.FindGameObjectsWithTag("Meteor")) {
			Destroy(item);
		}
		foreach (GameObject item in GameObject.FindGameObjectsWithTag("CommonShip")) {
			Destroy(item);
		}
		foreach (GameObject item in GameObject.FindGameObjectsWithTag("UFO")) {
			Destroy(item);
		}
		foreach (GameObject item in GameObject.FindGameObjectsWithTag("ShootingStar")) {
			Destroy(item);
		}

		_uiCtrl.ShowGameOver();	//显示game over指示	
		_uiCtrl.DisablePauseMenu();//不显示暂停菜单
	}
	
	
	/// <summary>
	/// Starts the exit sequence. It is called from outside, after the clear screen shown by
	/// GameEndWin.
	/// </summary>
	public void GotoNextStage(){
		
		StartCoroutine(LoadAfterGameClear());//进入下一关
	}

	/// <summary>
	/// Timed sequence: remove all cubes, move the ship to its StartPoint over gameClearPrepareTime,
	/// show the warp hole, wait 0.5 s, fly to EndPoint over gameClearShootTime, then load the next
	/// scene. The waits match the tween times, so each move finishes before the next one starts.
	/// </summary>
	private IEnumerator LoadAfterGameClear(){

		_soundCtrl.PlaySEEngine();	//播放发动机声音

		//销毁当前场内Cube
		for(int i =0 ; i < GridMaxX; i++){
			for(int j = 0; j < GridMaxY ; j++){
				if(cubeGrid[i,j] != null){
					cubeGrid[i,j].GetComponent<CubeCtrl>().DestroyCube(2);
				}
			}
		}
		//销毁当前将要发射的cube
		if(_currentCube != null){
			_currentCube.GetComponent<CubeCtrl>().DestroyCube(2);
		}

		//飞船飞行到起始点
		Vector3 desLocalPos = gamePlane.transform.InverseTransformPoint(shooter.transform.Find("StartPoint").gameObject.transform.position);
		// Only x is set to a fixed value here. y and z come from the StartPoint child converted
		// into gamePlane space.
		desLocalPos.x = -0.01736352f;
		Hashtable itHash = new Hashtable();
		itHash.Add("position", desLocalPos);
		itHash.Add("time", gameClearPrepareTime);
		itHash.Add("islocal", true);
		itHash.Add("easetype", "easeInOutSine");	
		iTween.MoveTo(shooter, itHash);
		shooter.GetComponent<ShooterCtrl>().ShowRocketFire();	//发动机火焰特效显示
		
		yield return new WaitForSeconds(gameClearPrepareTime);	//等待准备时间
		warpHole.SetActive(true);		//显示两帧不显示虫洞特效

		_soundCtrl.StopPlaySEEngine();//停止播放发动机声音特效
		yield return new WaitForSeconds(0.5f);	//等待0.5秒

		//飞船迅速飞入虫洞
		Vector3 desLocalPos2 = gamePlane.transform.InverseTransformPoint(shooter.transform.Find("EndPoint").gameObject.transform.position);
		Hashtable itHash2 = new Hashtable();
		itHash2.Add("position", desLocalPos2);
		itHash2.Add("time", gameClearShootTime);
		itHash2.Add("islocal", true);
		itHash2.Add("easetype", "easeInOutSine");	
		iTween.MoveTo(shooter, itHash2);

		_soundCtrl.PlaySEWarp();	//播放进入虫洞效果

		yield return new WaitForSeconds(gameClearShootTime);	//等待飞行时间
		
		// Stage 8 goes back to the menu. Start indexes textures with stageNum-1, so
		// stages[currentNum] is the entry after that one; for example stage 3 selects stages[3].
		// Above 8, currentStage is left as it is and MainGame reloads.
		if(_glCtrl.currentStage.stageNum == 8){	//如果到达关卡底部，加载选关界面
			Application.LoadLevel("Menu");		
		}else{	//否则加载下一关
			int currentNum = _glCtrl.currentStage.stageNum;
			if(currentNum < 8){	//当前没到达最后一关，加载下一关
				_glCtrl.currentStage = _glCtrl.stages[currentNum];//将_glCtrl的currentStage为指为下一关
			}
			Application.LoadLevel("MainGame");//加载游戏主场景

		}
	}

	/// <summary>
	/// Each hit removes one life and shakes the camera. The lose path runs only when the count
	/// reaches exactly 0; any other value shows sparks.
	/// </summary>
	private void GetHit(){

		_currentHp--;
		Camera.main.gameObject.GetComponent<Animator>().SetTrigger("Shake");//屏幕震动
		if(_currentHp == 0){	//如果当前生命值为0，游戏结束
			GameEndLose();//游戏失败处理函数调用
		}else{
			shooter.GetComponent<ShooterCtrl>().ShowSparks();//否则火花迸射，不退出游戏
		}
	}
	
	//游戏暂停
	public void GamePause(){
		// A second call while paused returns early, so _timePauseBegin keeps the first pause time
		// and the paused span is not shortened.
		if(_pause == true){
			return;
		}
		_timePauseBegin = Time.time;
		_timePauseAdded = false;
		_pause = true;	//设置暂停布尔值
		// The time item has already stopped them, and a second stop would lose their speed.
		if(_timeStoped == false){
			foreach (GameObject item in GameObject.FindGameObjectsWithTag("Item")) {
				item.GetComponent<ItemCtrl>().StopMoving();	
			}
			foreach (GameObject item in GameObject.FindGameObjectsWithTag("Meteor")) {
				item.GetComponent<MeteorCtrl>().StopMoving();	
			}
		}
		_uiCtrl.StopTimeBar();//停止时间条，使其不在计时
		// Setting the grid animator speed to 0 freezes the sideways motion of cubesRoot.
		cubesRoot.GetComponent<Animator>().speed = 0;//停止Anim，使Cube矩阵停止运动
	}

	//游戏暂停回复
	public void GameBackNormalSpeed(){

		// Clears the pause flag but not the time bar; GameResume handles the UI side. When active,
		// the animator speed is set to the stage's cubeMoveLeftRightSpeed rather than a saved
		// value.
		_pause = false;	//设置非暂停布尔值
		// While the time item runs, UserItemTimeEnd resumes the items, meteors and grid.
		if(_timeStoped){
			return;
		}
		foreach (GameObject item in GameObject.FindGameObjectsWithTag("Item")) {
			item.GetComponent<ItemCtrl>().ResumeMoving();	
		}
		foreach (GameObject item in GameObject.FindGameObjectsWithTag("Meteor")) {
			item.GetComponent<MeteorCtrl>().ResumeMoving();	
		}
		// Start multiplies this same factor into the animator speed, so with a starting speed of 1
		// the result matches what Start set.
		cubesRoot.GetComponent<Animator>().speed = _glCtrl.currentStage.cubeMoveLeftRightSpeed;
	}

	public bool GetGamePause(){

		return _pause;
	}
	
	/// <summary>
	/// Counterpart to the UI calls in GamePause. GameBackNormalSpeed resumes the game objects
	/// separately.
	/// </summary>
	public void GameResume(){
		_uiCtrl.HideGamePause();	//隐藏暂停菜单
		_uiCtrl.ResumeTimeBar();	//恢复时间条
	}
		


		


	/// <summary>
	/// Runs before Start. _timePauseAdded starts as true so Update does not add a paused span that
	/// never happened.
	/// </summary>
	void Awake () {

		userCubeArray = new ArrayList();
		_inited = false;
		_currentHp = hp;
		_gauge = false;
		_gaugeLevel = 0;
		_gaugeClearNum = 0;
		_pureClearNum = 0;
		_grossClearNum = 0;
		_gameEnd = false;
		_onShooting = false;
		_onBack = false;
		_stopShoot = false;
		_onCombine = false;
		_onDestory = false;
		_onMoveCube = false;
		_pause = false;
		_timeStoped = false;
		_timePauseAdded = true;
	}

	// Use this for initialization
	void Start () {

		_glCtrl = GameObject.FindWithTag("GlobalCtrl").GetComponent<GlobalCtrl>();//获得GlobalCtrl控制器实例
		// stageNum starts at 1, so starTexture and starNormalMap need one entry per stage.
		earth.renderer.material.SetTexture("_MainTex", starTexture[_glCtrl.currentStage.stageNum-1]);	//更换外表皮贴图
		earth.renderer.material.SetTexture("_BumpMap", starNormalMap[_glCtrl.currentStage.stageNum-1]);//更换外表皮法线贴图
		// Must run before cubeGrid is allocated and before any cube is created, because it
		// replaces GridMaxX, GridMaxY and cubePrefab for stages 4 and up.
		if(_glCtrl.currentStage.stageNum > 3){
			ChangeGameSceneStructure();//是关卡四怎改变场景结构，改变矩阵格式，以及拆迁motion等
		}
		cubeGrid = new GameObject[GridMaxX, GridMaxY];//初始化cube矩阵
		

		_uiCtrl = GetComponent<UICtrl>();
		_itemsCtrl = GetComponent<ItemsCtrl>();
		_soundCtrl = GameObject.Find("SoundCtrl").GetComponent<SoundCtrl>();

		uiRoot = GameObject.Find("UI Root").GetComponent<UIRoot>();
		// UI width follows the screen aspect. For example, a 1920x1080 screen with activeHeight
		// 720 gives 1920/1080*720 = 1280.
		uiWidth = (float)Screen.width/Screen.height*uiRoot.activeHeight;
		uiHight = uiRoot.activeHeight;

		
		_cubeQueue = new ArrayList();//初始化cube队列
		// Random.Range with ints excludes the upper bound, so types run from 0 to initCubeTypes-1.
		for(int i = 0; i < CubeQueueSize; i++){
			GlobalConstants.CubeType type = 
				(GlobalConstants.CubeType)Random.Range(0,_glCtrl.currentStage.initCubeTypes);
			_cubeQueue.Add(type);//将cube种类值根据关卡关数在几种中随机选择，然后加入到队列中
		}
		
		GenerateOriginGrid(_glCtrl.currentStage.initLines,_glCtrl.currentStage.initCubeTypes);	//生成初始cube矩阵的块数
		// Reads _cubeQueue[0], so the queue must be filled before this call.
		GenerateCurrentCube();//生成当前将要发射块数

		//以下都是游戏开始时的部分UI指示初始化		
		_uiCtrl.UpdateCubeQueue(_cubeQueue);
		_uiCtrl.UpdateGuage(_gaugeLevel);
		_uiCtrl.InitGameRez(_glCtrl.currentStage.clearCubeNum);
		//UI指示初始化部分完毕
		
		StartCoroutine(StartGenerateItem());//延时产生道具开始
		
		_startTime = Time.time;	//初始化开始时间
		
		if(_glCtrl.currentStage.cubeMoveLeftRight){//如果开始有横向移动选项
			cubesRoot.GetComponent<Animator>().SetTrigger("MoveLeftRight");
			cubesRoot.GetComponent<Animator>().speed *= _glCtrl.currentStage.cubeMoveLeftRightSpeed;//使cube矩阵横向移动
		}

		//以下设置背景音乐
		if(_glCtrl.currentStage.stageNum < 4){
			_bgmIndex = 0;
		}else if(_glCtrl.currentStage.stageNum< 7){
			_bgmIndex = 1;
		}else{
			_bgmIndex = 2;
		}
		_bgmChanged = false;
		_soundCtrl.PlayBGM(_bgmIndex);
		//设置背景音乐完毕

		//以下判断是否需要播放教程
		if((_glCtrl.currentStage.stageNum == 1 && _glCtrl.user.tutorial1 == 0)
			|| (_glCtrl.currentStage.stageNum == 2 && _glCtrl.user.tutorial2 == 0)
			|| (_glCtrl.currentStage.stageNum == 3 && _glCtrl.user.tutorial3 == 0)
			|| (_glCtrl.currentStage.stageNum == 4 && _glCtrl.user.tutorial4 == 0)){
			StartTutorial();//开始播放教程
		}else{
			_uiCtrl.ShowGameObject();//教程播放完毕，则显示地球、飞船之类UI元素
		}

		//判断教程播放部分完毕

		_inited = true;//游戏开始初始化设置为true
	}
	
	/// <summary>
	/// Does the same pause time bookkeeping as GamePause, but leaves items, meteors and the grid
	/// animator untouched.
	/// </summary>
	public void StartTutorial(){
		_timePauseBegin = Time.time;
		_timePauseAdded = false;
		_pause = true;//设置游戏为暂停状态，即update停止
		_uiCtrl.StartToShowTutorial();//开始显示教程
	}
	
	public void StartHelp(){
		_uiCtrl.StartToShowHelp();	//开始显示游戏帮助
	}
	
	/// <summary>
	/// Clears the pause, then GameBackNormalSpeed resumes items, meteors and the animator unless
	/// the time item is active.
	/// </summary>
	public void EndTutorial(){
		
		_pause = false;	//设置游戏非暂停状态
		_uiCtrl.ShowGameObject();//显示地球等UI元素
		_glCtrl.SetTutorial(_glCtrl.currentStage.stageNum);	//降低教程后续播放buff值
		GameBackNormalSpeed();
		
	}
	
	// Update is called once per frame
	void Update () {


		// A pause or an unfinished Start skips the whole frame, including aiming.
		if(_pause || _inited == false){
			return;
		}


		UpdateShootCoord();

		if(_gameEnd){
			return;
		}


		
		// Worked example: with _startTime 10, a pause at 15 and resume at 20, _startTime becomes
		// 15, so the 5 s elapsed before the pause is kept.
		if(_timePauseAdded == false){//如果暂停过，则在开始时间加上暂停过的时间差用于计算，达到游戏暂停时计时条暂停的效果
			_startTime = _startTime + Time.time - _timePauseBegin;
			_timePauseAdded = true;
		}
		
		// No row is added during a shot, so the grid cannot shift under a cube in flight. The
		// timer restarts only when a row is actually added.
		if(_timePauseAdded == true && Time.time - _startTime > _glCtrl.currentStage.cubeComingInterval	//每关设定数值时间内
			&& _onShooting == false && _glCtrl.currentStage.cubeComing){	//上一个飞船发射完毕，则不发生cube下落
			StartCoroutine(CubeAddLine());	//cube下落
			_startTime = Time.time;	//开始时间复归
		}
		
		//测试方法
		if(Input.GetKeyUp(KeyCode.Space)){//测试下一行掉落
			AddBaseLine();
		}else if(Input.GetKeyUp(KeyCode.A)){
			foreach (GameObject item in userCubeArray) {
				item.transform.localScale = 0.9f * item.transform.localScale;
			}
		}
	}

	/// <summary>
	/// Swaps in the stage 4+ grid size, prefab, cube spacing, base line object and music row. Start
	/// reads all of these afterwards.
	/// </summary>
	private void ChangeGameSceneStructure(){ //从关卡四开始，改变关卡结构
		GridMaxX = newGridMaxX;//新cube矩阵最大行数
		GridMaxY = newGridMaxY;//新cube矩阵最大列数
		cubePrefab = newCubePrefab;//Cube预制物
		cubesRoot.GetComponent<CubeRootCtrl>().cubeOffsetLocal = newCubeRootOffset;//cube间距
		baseLine.SetActive(false);//改变底线
		newBaseLine.SetActive(true);//改变底线
		bgmChangeLine = newBgmChangeLine;//改变背景音乐置换底线值
	}
	
	/// <summary>
	/// Fills rows 0 to g_lines-1 across every column with random types. If g_lines exceeds
	/// GridMaxX, it only logs and the grid stays empty.
	/// </summary>
	private void GenerateOriginGrid(int g_lines, int g_types){//生成初始Cube矩阵
		
		
		if(g_lines > GridMaxX){
			Debug.Log("too many lines");
			return;
		}
		
		for(int x = 0; x< g_lines; x++){
			for(int y = 0; y< GridMaxY; y++){
			
				// Cubes are placed by type alone, so the starting grid can contain groups of
				// three. A group is only cleared when it touches a cube in userCubeArray.
				GameObject tempGameObject = (GameObject)Instantiate(cubePrefab,Vector3.zero, Quaternion.identity);//生成预制物
				
				tempGameObject.transform.parent = cubesRoot.transform;//设置为Cube矩阵节点的子节点
				
				CubeCtrl tempCubeCtrl = tempGameObject.GetComponent<CubeCtrl>();//获得预制控制器	
				int t = Random.Range(0,g_types);//随机生成cube种类值
				tempCubeCtrl.SetType((GlobalConstants.CubeType)t);//设置cube种类
				GlobalConstants.Coord tempCoord;//设置Cube坐标值
				tempCoord = new GlobalConstants.Coord();
				tempCoord.x = x;
				tempCoord.y = y;
				tempCubeCtrl.SetCoord(tempCoord);
				tempGameObject.transform.localPosition = 
					cubesRoot.GetComponent<CubeRootCtrl>().GetLocalPos(tempCoord);//获得本地坐标转换值
				tempGameObject.transform.localRotation = Quaternion.identity;//初始化旋转矩阵
				
				cubeGrid[x,y] = tempGameObject;//加入到Cube矩阵中
				
			}
		}
	}
	
	/// <summary>
	/// The cube waits on the shooter at bornPoint with its collider off, and its type comes from
	/// _cubeQueue[0]. It joins userCubeArray immediately.
	/// </summary>
	private void GenerateCurrentCube(){//生成当前将要发射Cube

		_currentCube = (GameObject)Instantiate(cubePrefab,Vector3.zero, Quaternion.identity);//生成cube预制物
		_currentCube.name = "currentCube";//重命名
		_currentCube.transform.parent = shooter.transform;	//设置为飞船子节点
		_currentCube.GetComponent<BoxCollider>().enabled = false;	//设置碰撞盒不起作用
		_currentCube.transform.localPosition = shooter.GetComponent<ShooterCtrl>().bornPoint.transform.localPosition;//获得发射时相对坐标
		_currentCube.transform.localRotation = Quaternion.identity;	//初始化旋转阵
		_currentCube.transform.localScale = shooter.GetComponent<ShooterCtrl>().bornPoint.transform.localScale;	//初始化缩放阵
		
		_currentCube.GetComponent<CubeCtrl>().SetUserCube();//设置为玩家发射物
		_currentCube.GetComponent<CubeCtrl>().SetType((GlobalConstants.CubeType)_cubeQueue[0]);//设置发射物种类值
		
		userCubeArray.Add(_currentCube);//加入用户中发射物数组
		
	}

	//建立临时cube，为UpdateCubeGrid调用时提供cube存在时间
	private void GenerateCurrentCubeStep1(){
		
		// Still has the type of the cube being shot, because the queue has not advanced yet.
		// GenerateCurrentCubeStep2 sets it again, and it is not added to userCubeArray until then,
		// so grid tests ignore it.
		_currentCubeTemp = (GameObject)Instantiate(cubePrefab,Vector3.zero, Quaternion.identity);//生成cube预制物
		_currentCubeTemp.name = "currentCubeTemp";//重命名
		_currentCubeTemp.transform.parent = shooter.transform;	//设置为飞船子节点
		_currentCubeTemp.GetComponent<BoxCollider>().enabled = false;	//设置碰撞盒不起作用
		_currentCubeTemp.transform.localPosition = shooter.GetComponent<ShooterCtrl>().bornPoint.transform.localPosition;//获得发射时相对坐标
		_currentCubeTemp.transform.localRotation = Quaternion.identity;	//初始化旋转阵
		_currentCubeTemp.transform.localScale = shooter.GetComponent<ShooterCtrl>().bornPoint.transform.localScale;	//初始化缩放阵
		
		_currentCubeTemp.GetComponent<CubeCtrl>().SetUserCube();//设置为玩家发射物
		_currentCubeTemp.GetComponent<CubeCtrl>().SetType((GlobalConstants.CubeType)_cubeQueue[0]);//设置发射物种类值
		
	}
	
	/// <summary>
	/// Runs after UpdateGridCubeQueue removed index 0, so the type set here is the next queue
	/// entry, not the one used at Step1.
	/// </summary>
	private void GenerateCurrentCubeStep2(){
		
		_currentCube = _currentCubeTemp;//建立正式发射物cube
		_currentCube.name = "currentCube";//重命名
		_currentCube.GetComponent<CubeCtrl>().SetType((GlobalConstants.CubeType)_cubeQueue[0]);
		userCubeArray.Add(_currentCube);//加入用户中发射物数组
	}
	
	/// <summary>
	/// Refused during a shot, after game end, or while _onBack is set.
	/// </summary>
	public void ShootCube(){
		
		if(_onShooting == true || _gameEnd == true || _onBack == true){//如果不能触发则不进行发射
			return;
		}
		
		_onShooting = true;//触发，改变布尔值状态
		_timeBeforeShooting = Time.time;//发射开始时间
		if(_gauge){
			_soundCtrl.PlaySEAttack(1);//启动gauge发射，播放强音效
		}else{
			_soundCtrl.PlaySEAttack(0);//非gauge发射，播放正常发射音效
		}
		// Obstacles can interrupt the flight only while this collider is active. ShootCubeEnd
		// turns it off again.
		_currentCube.GetComponent<CubeCtrl>().EnableObsticleCollider();//将发射物碰撞盒作用活化
		GenerateCurrentCubeStep1();//建立过度cube，方便UpdateCubeGrid内的函数调用时能有一个cube作参数参与计算
		StartCoroutine(ShootCubeProcess());//发射cube
	}
	
	//发射cube是一步一步加入地球矩阵的
	private IEnumerator ShootCubeProcess(){


		// Parenting to cubesRoot first makes the positions below grid-local, matching GetLocalPos.
		_currentCube.transform.parent = cubesRoot.transform;//发射时设为Cube矩阵的子节点
		int count = 1;

		Vector3 desScale = cubePrefab.transform.localScale;//目标缩放矩阵
		
		// Runs shootCubeSteps-1 frames. Each step moves 1/(shootCubeSteps-count) of the remaining
		// distance toward a target read again from the shooter's aim. With 5 steps it moves 1/4,
		// then 1/3, 1/2 and finally all the rest, so it ends on the target.
		while(count < shootCubeSteps){//共发射预制设置的步骤数然后停止
			
			if(_stopShoot == true){
				break;
			}
			
			GlobalConstants.Coord coorTemp = shooter.GetComponent<ShooterCtrl>().shootCoord;//根据飞船当前指向方向获得坐标
			coorTemp.x++;	//坐标++
			Vector3 localPosTemp = cubesRoot.GetComponent<CubeRootCtrl>().GetLocalPos(coorTemp);//获得发射物相对坐标
			Vector3 cPos = (localPosTemp-_currentCube.transform.localPosition)/(shootCubeSteps-count);//相对坐标相对位移
			Vector3 cScale = (desScale-_currentCube.transform.localScale)/(shootCubeSteps-count);//发射方式缩放比例
			_currentCube.transform.localPosition = _currentCube.transform.localPosition+cPos;//相对缩放
			_currentCube.transform.localScale = _currentCube.transform.localScale+cScale;//缩放
			count++;//计数器自增
			yield return new WaitForEndOfFrame();//等待1帧，然后进入下一帧
		}
		
		if(_stopShoot == true){
			ShootCubeStoped();//发射被打断
		}else{
			ShootCubeEnd();//发射正常进行
		}
	}
	
	/// <summary>
	/// Snaps position and scale to exact values and then records the cube in cubeGrid, so the group
	/// tests see it at its landing cell.
	/// </summary>
	private void ShootCubeEnd(){
		GlobalConstants.Coord coorTemp = shooter.GetComponent<ShooterCtrl>().shootCoord;//根据飞船当前指向方向获得坐标
		coorTemp.x++;	//坐标++
		Vector3 localPosTemp = cubesRoot.GetComponent<CubeRootCtrl>().GetLocalPos(coorTemp);	//设置_currentCube相对坐标为Cube矩阵内将要加入位置
		Vector3 desScale = cubePrefab.transform.localScale;//设置目标矩阵为正常缩放
		_currentCube.transform.localPosition = localPosTemp;	//设置_currentCube相对坐标为Cube矩阵内将要加入位置
		_currentCube.transform.localScale = desScale;//设置矩阵为正常cube缩放
		_currentCube.GetComponent<BoxCollider>().enabled = true;//设置碰循环为活跃
		
		_currentCube.GetComponent<CubeCtrl>().SetCoord(coorTemp);//设置cube坐标
		_currentCube.GetComponent<CubeCtrl>().DisableObsticleCollider();//设置非发射物物碰撞体
		
		//一 以上将发射好的cube放入Cube矩阵，二 将cube矩阵中待发射位置置为空，这两步保证了不会重复检测本待发射Cube
		
		cubeGrid[coorTemp.x,coorTemp.y] = _currentCube;//加入Cube矩阵相应位置
		
		StartCoroutine(UpdateCubeGridProcess());//进入Cube矩阵处理
	}

	//当发射被打断之后
	private void ShootCubeStoped(){
		//将_currentCube销毁
		userCubeArray.Remove(_currentCube);
		// The shot type is used up anyway: the queue still advances and a new current cube is
		// promoted.
		Destroy(_currentCube);
		UpdateGridCubeQueue();//更新Cube矩阵
		
		_stopShoot = false;//将stopShoot置为negative，保证游戏继续
		_onShooting = false;//发射继续启动
		_timeAfterShooting = Time.time;//获得时间,用来校正计时条
		// Adds the shot's duration to _startTime, in the same way as UpdateCubeGridEnd.
		_startTime = _startTime + _timeAfterShooting - _timeBeforeShooting;//计算Cube被打断之前的时间值
	}


		
	//Cube矩阵处理过程
	private IEnumerator UpdateCubeGridProcess(){
		
		// Each loop pass rebuilds destroyArray from the current grid. The pass destroys what it
		// found and waits for the effects and drops before testing again, ending when a pass finds
		// nothing.
		ArrayList destroyArray = new ArrayList();
		_onDestory = true;	//启动攻破操作	
		_resGauge = false;	//关闭Gauge底线清除布尔值
		_combo = 0;	//Combo初始化为0
	
		
		int oldPure = _pureClearNum;//要消除数目改变1，通过存储老值可以方便与当前消除个数比较，而获得由于Combo而产生的消除数
		int oldGross = _grossClearNum;	//老的包含gauge的消除个数
		int oldGauge = _gaugeClearNum;	//老的gauge消除个数
		
		while(_onDestory == true){
			
			_onCombine = false;	//没销毁块数时破坏接触判断布尔值为false
			destroyArray.Clear();	//没销毁时清空销毁块数组
			
			if(_gauge==false){	//gauge为0状态
				foreach (GameObject userCube in userCubeArray){
					TestCubeGrid(userCube, destroyArray);//测试用户的每个cube损坏Cube矩阵情况
				}
			}else{
				// Only the last cube in userCubeArray is used, which is the cube just shot. The
				// gauge is reset right after, so later passes in the same process use normal
				// matching and add nothing to the gauge count.
				TestCubeGridGauge((GameObject)userCubeArray[userCubeArray.Count-1], destroyArray);//gauge为1状态，矩阵分布根据ga ugelevel而定，为1到4
				UpdateGaugeAfterShoot();//发射之后相应damage值处理、gaugeLevel恢复为0
			}
			
			UpdateCubeGridAfterAllUserCubeTested(destroyArray);//将待销毁块送入UpdateCubeGridAfterAllUserCubeTested函数，使Cube矩阵将要销毁块进入销毁进程
			
			// DragDownCubeGrid sets _onMoveCube before its first yield, so its value is already
			// known here. When cubes drop, the wait covers the destroy delay inside
			// DragDownCubeGrid plus the move tween.
			if(_onDestory == true && _onMoveCube == true){	//销毁并且有cube位移时为两个时间帧更新瞬间合集时长
				_combo++;//没操作一次，combo自增
				yield return new WaitForSeconds(cubeMoveTime + cubeDestroyTime);
				
			}else if(_onDestory == true && _onMoveCube == false){
				_combo++;//没操作一次，combo自增
				yield return new WaitForSeconds(cubeDestroyTime);	//否则为cube销毁时间长度
				
			}else{
				yield return new WaitForEndOfFrame();	//循环以帧为单位，确保时间还是1.0f每秒
			}
		}
		
		UpdateCombo(oldPure, oldGauge, oldGross);//更新combo
		UpdateCubeGridEnd();//更新Cube矩阵
	}
	
	/// <summary>
	/// Scales only what this shot added. Example: pure count 10 before, 16 now, _combo 2,
	/// comboCoeff[1] 1.5 gives 10 + (int)(6*1.5) = 19. A shot that cleared nothing returns early.
	/// </summary>
	private void UpdateCombo(int g_oldPure, int g_oldGauge, int g_oldGross){
		
		if(_combo == 0){
			return;
		}
		_pureClearNum = g_oldPure + (int)((_pureClearNum - g_oldPure)*comboCoeff[_combo-1]);	//_combo为1在comboCoeff值为1下面，不可能为0，-2多重消除是系数增加，达到图2倍给分
 		_gaugeClearNum = g_oldGauge + (int)((_gaugeClearNum - g_oldGauge)*comboCoeff[_combo-1]);
		_grossClearNum = g_oldGross + (int)((_grossClearNum - g_oldGross)*comboCoeff[_combo-1]);
	}
	
	//更新Cube矩阵的最后步骤
	private void UpdateCubeGridEnd(){//一
		
		// The loss check runs first and a lost game skips UpdateClearNum, so a shot that fills
		// the second-highest row loses even if it also reaches the clear target.
		CheckAfterAddingCube();	//检查确认Cube矩阵是否改变，从而进行底线检查背景音乐变化检查
		// Advancing the queue here also promotes the temporary cube, so the next shot is ready
		// before _onShooting is cleared.
		UpdateGridCubeQueue();//更新发射队列中下一条要发射物
		if(_gameEnd == false){
			UpdateClearNum();//根据消除状况更新关卡得分
		}
		_onShooting = false;	//将_onsShooting值修改为false，开启下一条发射物发射
		_timeAfterShooting = Time.time;	//获得时间，记录时间段
		// Example: _startTime 100, shot began at 103 and ended at 105, so _startTime becomes 102
		// and the 2 s spent shooting do not count toward the next row.
		_startTime = _startTime + _timeAfterShooting - _timeBeforeShooting;//设计被打断情况
	}
	/// <summary>
	/// Drops the front type, appends a new random one, then promotes the waiting cube and refreshes
	/// the UI. ShootCubeEnd's process and ShootCubeStoped both end here.
	/// </summary>
	private void UpdateGridCubeQueue(){//更新发射队列

		_cubeQueue.RemoveAt(0);	//队列最底部值去除
		GlobalConstants.CubeType type = (GlobalConstants.CubeType)Random.Range(0,_glCtrl.currentStage.initCubeTypes);
		_cubeQueue.Add(type);	//向队列顶部加入新Cube
		GenerateCurrentCubeStep2();//生成正式发射物Cube

		_uiCtrl.UpdateCubeQueue(_cubeQueue);	//修改交互界面
	}

	

	//测试一个cube
	private void TestCubeGrid(GameObject g_targetCube, ArrayList g_destroyArray){
		
		// The int grid marks visited cells for TestCube. The group always includes the seed cube,
		// so a lone cube gives a count of 1.
		int[,] tempCubeGridTest = new int[GridMaxX,GridMaxY];
		ArrayList tempClearArray = new ArrayList();
		
		GlobalConstants.Coord startCoord = g_targetCube.GetComponent<CubeCtrl>().coord;
		tempCubeGridTest[startCoord.x,startCoord.y] = 1;
		tempClearArray.Add(g_targetCube);
		
		TestCube(startCoord,tempCubeGridTest,tempClearArray, g_targetCube.GetComponent<CubeCtrl>().type); //测试cube矩阵
		UpdateCubeGridAfterTest(startCoord, tempClearArray, g_destroyArray);
	}
	
	
	/// <summary>
	/// Builds the area to destroy from the shot cube's row: level 1 is that row; level 2 adds its
	/// column and row x-1; level 3 covers rows x+1 down to x-2 within bounds; level 4 is the whole
	/// grid. Contains checks keep each cube in the list only once.
	/// </summary>
	private void TestCubeGridGauge(GameObject g_targetCube, ArrayList g_destroyArray){//gaugeLevel不为0状态的处理

		GlobalConstants.Coord startCoord = g_targetCube.GetComponent<CubeCtrl>().coord;
		
		if(_gaugeLevel == 1){
			for(int i = 0; i < GridMaxY; i++){
				if(cubeGrid[startCoord.x,i] != null && g_destroyArray.Contains(cubeGrid[startCoord.x,i]) == false){
					g_destroyArray.Add(cubeGrid[startCoord.x,i]);
				}
			}
		}
		
		if(_gaugeLevel == 2){
			for(int j = 0; j < GridMaxX; j++){
				if(cubeGrid[j,startCoord.y] != null && g_destroyArray.Contains(cubeGrid[j,startCoord.y]) == false){
					g_destroyArray.Add(cubeGrid[j,startCoord.y]);
				}
			}
			for(int i = 0; i < GridMaxY; i++){
				if(cubeGrid[startCoord.x,i] != null && g_destroyArray.Contains(cubeGrid[startCoord.x,i]) == false){
					g_destroyArray.Add(cubeGrid[startCoord.x,i]);
				}
			}
			if(startCoord.x-1 >-1){
				for(int i = 0; i < GridMaxY; i++){
					if(cubeGrid[startCoord.x-1,i] != null && g_destroyArray.Contains(cubeGrid[startCoord.x-1,i]) == false){
						g_destroyArray.Add(cubeGrid[startCoord.x-1,i]);
					}
				}
			}
		}
		
		if(_gaugeLevel == 3){
			// i takes the values 1, 0, -1 and -2. For example, x = 5 clears rows 6, 5, 4 and 3.
			for(int i = 1; i > -3; i--){
				if((startCoord.x+i > -1) && startCoord.x+i < GridMaxX)
					for(int j = 0; j < GridMaxY; j++){
						if(cubeGrid[startCoord.x+i,j] != null && g_destroyArray.Contains(cubeGrid[startCoord.x+i,j]) == false){
							g_destroyArray.Add(cubeGrid[startCoord.x+i,j]);
						}
					}
			}

		}
		
		if(_gaugeLevel == 4){
			for(int i = 0; i < GridMaxX; i++){
				for(int j = 0; j < GridMaxY; j++){
					if(cubeGrid[i,j] != null && g_destroyArray.Contains(cubeGrid[i,j]) == false){
						g_destroyArray.Add(cubeGrid[i,j]);
					}
				}
			}
		}
	}
	
	//下落处理
	private IEnumerator DragDownCubeGrid(){
		
		// For each empty cell, the first cube found above it in the same column moves down into
		// it. Example column [A, -, -, B, C] becomes [A, B, C, -, -].
		_onMoveCube = false;
		for (int i = 0; i < GridMaxX; i++) {
			for (int j = 0; j <GridMaxY; j++) {
				if(cubeGrid[i,j] == null){
					for (int k = i+1; k < GridMaxX; k++) {
						if(cubeGrid[k,j]!= null){
							if(_onMoveCube == false){
								_onMoveCube = true;
								// The first move waits cubeDestroyTime before any cell changes, so
								// destroy effects play first. All later moves in this call happen
								// in the same frame.
								yield return new WaitForSeconds(cubeDestroyTime);
							}
							// The grid is updated at once, while the iTween move only animates the
							// cube toward the new cell.
							cubeGrid[i,j] = cubeGrid[k,j];//cube元数据调换
							cubeGrid[k,j] = null;//调换后原值空置
							GlobalConstants.Coord newCoord;//cube本身坐标值更新
							newCoord = new GlobalConstants.Coord();
							newCoord.x = i;
							newCoord.y = j;
							cubeGrid[i,j].GetComponent<CubeCtrl>().SetCoord(newCoord);
							Vector3 desLocalPos = cubesRoot.GetComponent<CubeRootCtrl>().GetLocalPos(newCoord);//获得变化后相对坐标
							//用iTween执行相应操作
							Hashtable itHash = new Hashtable();//使用硬性插值，保证方块间不会有间隙
							itHash.Add("position", desLocalPos);
							itHash.Add("time", cubeMoveTime);
							itHash.Add("islocal", true);
							itHash.Add("easetype", "easeInOutSine");	
							iTween.MoveTo(cubeGrid[i,j], itHash);
							break;							
						}							
					}
				}
			}			
		}
	}
	
	//测试一个cube，测试过的会有正在清理的Cube和清理个数两个参数经过修改
	private void TestCube(GlobalConstants.Coord g_startCoord, int[,] g_testGrid, ArrayList g_clearArray, GlobalConstants.CubeType g_type){
		
		// Depth-first flood fill over the four neighbours. A cell is marked before recursing,
		// which stops revisits, so each matching cell is added once. Recursion depth can reach the
		// size of the group.
		int x = g_startCoord.x;
		int y = g_startCoord.y;
		
		if(y-1 >= 0 ){
			if(cubeGrid[x,y-1] != null){
				if(g_testGrid[x,y-1] == 0){
					if(cubeGrid[x,y-1].GetComponent<CubeCtrl>().type == g_type){
						g_testGrid[x,y-1] = 1;
						g_clearArray.Add(cubeGrid[x,y-1]);//符合要求，加入临时要消除cube组中
						GlobalConstants.Coord coorTemp;
						coorTemp = new GlobalConstants.Coord();
						coorTemp.x = x;
						coorTemp.y = y-1;
						TestCube(coorTemp, g_testGrid, g_clearArray, g_type);//下一个--1循环递归
					}
				}
			}
		}
		
		if(x-1 >= 0 ){
			if(cubeGrid[x-1,y] != null){
				if(g_testGrid[x-1,y] == 0){
					if(cubeGrid[x-1,y].GetComponent<CubeCtrl>().type == g_type){
						g_testGrid[x-1,y] = 1;
						g_clearArray.Add(cubeGrid[x-1,y]);//符合要求，加入临时要消除cube组中
						GlobalConstants.Coord coorTemp;
						coorTemp = new GlobalConstants.Coord();
						coorTemp.x = x-1;
						coorTemp.y = y;
						
						TestCube(coorTemp, g_testGrid, g_clearArray, g_type);//下一个--2循环递归
					}
				}
			}
		}
		
		if(y+1 <= GridMaxY-1 ){
			if(cubeGrid[x,y+1] != null){
				if(g_testGrid[x,y+1] == 0){
					if(cubeGrid[x,y+1].GetComponent<CubeCtrl>().type == g_type){
						g_testGrid[x,y+1] = 1;
						g_clearArray.Add(cubeGrid[x,y+1]);//符合要求，加入临时要消除cube组中
						GlobalConstants.Coord coorTemp;
						coorTemp = new GlobalConstants.Coord();
						coorTemp.x = x;
						coorTemp.y = y+1;
						
						TestCube(coorTemp, g_testGrid, g_clearArray, g_type);//下一个--3循环递归
					}
				}
			}
		}
		
		if(x+1 <= GridMaxX-1 ){
			if(cubeGrid[x+1,y] != null){
				if(g_testGrid[x+1,y] == 0){
					if(cubeGrid[x+1,y].GetComponent<CubeCtrl>().type == g_type){
						g_testGrid[x+1,y] = 1;
						g_clearArray.Add(cubeGrid[x+1,y]);//符合要求，加入临时要消除cube组中
						GlobalConstants.Coord coorTemp;
						coorTemp = new GlobalConstants.Coord();
						coorTemp.x = x+1;
						coorTemp.y = y;
						
						TestCube(coorTemp, g_testGrid, g_clearArray, g_type);//下一个--4循环递归
					}
				}
			}
		}
	}
	
	//更新Cube矩阵在所有待发射cube消除之后
	private void UpdateCubeGridAfterTest(GlobalConstants.Coord g_startCoord, ArrayList g_clearArray, ArrayList g_destroyArray){
		
		// Groups of one or two are ignored. Several seeds can find the same group, and the
		// Contains checks stop duplicate entries.
		if(g_clearArray.Count < 3){	//至少为3，一般用户消除方式的条件，同色相连cube个数不少于3
			return;
		}
		//一般用户消除矩阵情况
		if(_glCtrl.currentStage.gameMode == GlobalConstants.GameMode.GameMode_3Match){
			foreach (GameObject tempCube in g_clearArray) {
				if(g_destroyArray.Contains(tempCube) == false){
					g_destroyArray.Add(tempCube);
				}					
			}
			
		}else if(_glCtrl.currentStage.gameMode == GlobalConstants.GameMode.GameMode_3MatchWithSpecial){
			
			// Moving the shot cube to the front makes it the one that becomes special when it
			// belongs to the group.
			if(g_clearArray.Contains(_currentCube)){
				g_clearArray.Remove(_currentCube);
				g_clearArray.Insert(0,_currentCube);
			}
			
			// Types before Cube_Special_A are ordinary colours. The first cube in the group turns
			// into Cube_Special_A and stays; the rest of the group is destroyed.
			if(((GameObject)g_clearArray[0]).GetComponent<CubeCtrl>().type < GlobalConstants.CubeType.Cube_Special_A){
				((GameObject)g_clearArray[0]).GetComponent<CubeCtrl>().SetType(GlobalConstants.CubeType.Cube_Special_A);
				for(int i = 1; i < g_clearArray.Count; i++){
					GameObject tempCube = (GameObject)g_clearArray[i];
					if(g_destroyArray.Contains(tempCube) == false){
						g_destroyArray.Add(tempCube);
					}
					
					// Set on every iteration because a group here has at least three members. It
					// is reset at the start of each pass in UpdateCubeGridProcess.
					_onCombine = true;//表示处理后的会有Cube矩阵有变化，为下一个测试开启“钥匙”
				}
			}else if(_onCombine == false){
				foreach (GameObject tempCube in g_clearArray) {
					if(g_destroyArray.Contains(tempCube) == false){
						g_destroyArray.Add(tempCube);
					}					
				}
			}
		}
	}
	
	//Cube矩阵在所有待发射cube已消除状态
	private void UpdateCubeGridAfterAllUserCubeTested(ArrayList g_destroyArray){
		
		// An empty list sets _onDestory to false, which ends the loop in UpdateCubeGridProcess.
		if(g_destroyArray.Count == 0){	//为0表示Cube矩阵发射物嗲设结束复制的开始
			_onDestory = false;
		}else{
			
			// Combo text first appears on the second clearing pass and shows _combo+1. For
			// example, the second pass shows 2.
			if(_combo > 0){//combo超过0，才启动combo文字
				
				Vector3 tempPos = Vector3.zero;
				for(int i = 0; i < g_destroyArray.Count;i++){
					tempPos = tempPos + Camera.main.WorldToScreenPoint(((GameObject)g_destroyArray[i]).transform.position);
				}
				tempPos = 1.0f/g_destroyArray.Count * tempPos;
				tempPos.z = 0;

				// Converts from screen pixels to UI units centred on the screen. Example:
				// 1920x1080 with a 1280x720 UI maps pixel (960,540) to (640,360), then to (0,0).
				tempPos.x = tempPos.x * uiWidth/Screen.width;
				tempPos.y = tempPos.y * uiHight/Screen.height;

				tempPos = tempPos - new Vector3(uiWidth*0.5f,uiHight*0.5f,0);		
				_uiCtrl.ShowCombo(tempPos, _combo+1);//启动combo显示区
			}
			
			//一部分cube破坏之后，进行相应的属性和参数处理，如影响关卡设计值的damage，清除得分，精神损害damage值等
			//Cube矩阵正式开始消除处理，给出相应的破坏动画效果                         
			for(int i = 0; i < g_destroyArray.Count;i++){

				// Each cube's stored coord is used to clear its cell, so a coord must always match
				// the cube's position in cubeGrid.
				GlobalConstants.Coord coorTemp = ((GameObject)g_destroyArray[i]).GetComponent<CubeCtrl>().coord;

				userCubeArray.Remove(cubeGrid[coorTemp.x,coorTemp.y]);//去掉之前几个如果是Gauge值，则gauge值+1，但当前处理为发射底线掉消除、
				if(_resGauge == false){//是的Gauge算作清除得分，这对于底线中段Cube消除和逐步下落的Cube合并随机生成时，产生重复计分而设计，使得本来就艰难的游戏又有了一丝难让玩家容忍的意味
					_gaugeClearNum++;

				}
				_pureClearNum++;
				_grossClearNum++;

				//相应几种cube大小破坏效果
				if(g_destroyArray.Count < 5){
					cubeGrid[coorTemp.x,coorTemp.y].GetComponent<CubeCtrl>().DestroyCube(0);
				}else if(g_destroyArray.Count < 9){
					cubeGrid[coorTemp.x,coorTemp.y].GetComponent<CubeCtrl>().DestroyCube(1);
				}else{
					cubeGrid[coorTemp.x,coorTemp.y].GetComponent<CubeCtrl>().DestroyCube(2);
				}
				cubeGrid[coorTemp.x,coorTemp.y] = null;
			}
			//相应破坏音效		
			if(g_destroyArray.Count < 5){
				_soundCtrl.PlaySEClearDebris(0);
			}else if(g_destroyArray.Count < 9){
				_soundCtrl.PlaySEClearDebris(1);
			}else{
				_soundCtrl.PlaySEClearDebris(2);	
			}	
			// Started only after every destroyed cell is set to null, so the column packing sees
			// all the gaps.
			StartCoroutine(DragDownCubeGrid());
		}
		
	}
	
	//下降cube矩阵底线增加开始
	private IEnumerator CubeAddLine(){
		// Waits for the row slide to finish before the loss and music checks, so those checks see
		// the settled grid.
		AddBaseLine();
		yield return new WaitForSeconds(addCubeLineTime);
		CheckAfterAddingCube();
	}
	
	//底线cube生成
	private void AddBaseLine(){
		
		// New cubes start at row 0 but are offset by a fixed local y amount, then slide into place
		// over addCubeLineTime.
		GameObject[] tempCubeGrid = new GameObject[GridMaxY];
		
		for(int j = 0; j < GridMaxY; j++){
			
			GameObject tempGameObject = (GameObject)Instantiate(cubePrefab,Vector3.zero, Quaternion.identity);//生成cube预制物
			tempGameObject.transform.parent = cubesRoot.transform;//Cube矩阵子节点
			
			CubeCtrl tempCubeCtrl = tempGameObject.GetComponent<CubeCtrl>();//获得预制物控制值
			int t = Random.Range(0,_glCtrl.currentStage.initCubeTypes);
			tempCubeCtrl.SetType((GlobalConstants.CubeType)t);//设置cube种类
			
			GlobalConstants.Coord tempCoord;//设置Cube坐标值
			tempCoord = new GlobalConstants.Coord();
			tempCoord.x = 0;
			tempCoord.y = j;
			tempCubeCtrl.SetCoord(tempCoord);
			tempGameObject.transform.localPosition = 
				cubesRoot.GetComponent<CubeRootCtrl>().GetLocalPos(tempGameObject.GetComponent<CubeCtrl>().coord)+new Vector3(0,0.13f,0);		
			tempCubeGrid[j] = tempGameObject;
		}
		
		// For each column, the new cube takes row 0 and the displaced cube is carried upward.
		// Example: [A, B, -] becomes [N, A, B], and the carry stops at the first empty cell.
		for(int z = 0; z < GridMaxY; z++){
			GameObject tempCube = cubeGrid[0,z];
			cubeGrid[0,z] = tempCubeGrid[z];//存储份copy
			
			Vector3 tempPos = cubesRoot.GetComponent<CubeRootCtrl>().GetLocalPos(cubeGrid[0,z].GetComponent<CubeCtrl>().coord);
			
			Hashtable itHash = new Hashtable();//下落计算插值保证方块之间间隙
			itHash.Add("position", tempPos);
			itHash.Add("time", addCubeLineTime);
			itHash.Add("islocal", true);
			itHash.Add("easetype", "easeInOutSine");	
			iTween.MoveTo(cubeGrid[0,z], itHash);
			cubeGrid[0,z].transform.localRotation = Quaternion.identity;//旋转矩阵必须初始化
			//开始遍历赋值，但不包含底部两行
			for(int i = 1; i < GridMaxX; i++){
				
				if(tempCube == null){//验证
					break;
				}
				// Cubes are placed only up to row GridMaxX-2. At i = GridMaxX-1 the whole method
				// returns, so the carried cube is not stored and later columns keep their old
				// rows.
				if(i > GridMaxX - 2){
					return;
				}
				GameObject tempCube2 = cubeGrid[i,z];//存储
				
				cubeGrid[i,z] = tempCube;//赋值操作
				tempCube = tempCube2;//提前赋值，用以滞后赋值
				GlobalConstants.Coord tempCoord;
				tempCoord = new GlobalConstants.Coord();
				tempCoord.x = i;
				tempCoord.y = z;
				cubeGrid[i,z].GetComponent<CubeCtrl>().SetCoord(tempCoord);//Cube坐标修改
	
				Vector3 tempPos2 = cubesRoot.GetComponent<CubeRootCtrl>().GetLocalPos(cubeGrid[i,z].GetComponent<CubeCtrl>().coord);
				
				Hashtable itHash2 = new Hashtable();//cube之间距离下降插值操作，保证cube和cube之间无空隙
				itHash2.Add("position", tempPos2);
				itHash2.Add("time", addCubeLineTime);
				itHash2.Add("islocal", true);
				itHash2.Add("easetype", "easeInOutSine");	
				iTween.MoveTo(cubeGrid[i,z], itHash2);
			}
		}
	}


	//Cube退行操作处理
	private IEnumerator ClearBackLines(){
		
		// _onBack blocks ShootCube until the destroy and drop wait has passed.
		_onBack = true;
		ArrayList destroyArray = new ArrayList();
		_onCombine = false;
		destroyArray.Clear();	//每次清空destroyArray，来给本次cube块数销毁提供条件
		
		for(int i = 0; i < cubeBackLines; i++){
			for(int j = 0; j < GridMaxY; j++){
				if(cubeGrid[i,j] != null){
					destroyArray.Add(cubeGrid[i,j]);
				}
			}
		}
		
		UpdateCubeGridAfterAllUserCubeTested(destroyArray);//将待销毁块送入UpdateCubeGridAfterAllUserCubeTested函数，使Cube矩阵将要销毁块进入销毁进程
		
		yield return new WaitForSeconds(cubeMoveTime + cubeDestroyTime); 
		_onBack = false;
	}
	
	//添入Cube矩阵之后的底线检查，以及gamebgm是否需要变换的检查和执行
	private void CheckAfterAddingCube(){

		// Any cube in row GridMaxX-2 ends the game. The method still goes on to the music check.
		for(int z = 0; z < GridMaxY; z++){
			if(cubeGrid[GridMaxX-2,z] != null){//如果最底行同一列有块，则gameover
				GameEndLose();
				break;
			}
		}
		
		// bgmChangeLine counts from 1, so row bgmChangeLine-1 is checked. It must be between 1 and
		// GridMaxX.
		int z2 = 0;
		for(; z2 < GridMaxY; z2++){
			if(cubeGrid[bgmChangeLine-1,z2] != null){//如果当前底线行发现cube，则播放bgm2音乐
				if(_bgmChanged == false){//且bgm没变化，则执行播放bgm2音乐
					_soundCtrl.PlayBGM2(_bgmIndex);
					_bgmChanged = true;
				}
				break;				
			}
		}

		// z2 reaches GridMaxY only when no column had a cube in that row. The normal music returns
		// only after the pressure music was started.
		if(z2 == GridMaxY && _bgmChanged == true){//如果一次都没有break，但又发生了bgm变化，则恢复播放原音乐
			_soundCtrl.PlayBGM(_bgmIndex); 
			_bgmChanged = false;
		}	
	}

	
	//飞船发射目标坐标的计算
	private void UpdateShootCoord(){
		
		// Only x is recomputed; the column y stays the shooter's current aim.
		ShooterCtrl stCtrl = shooter.GetComponent<ShooterCtrl>();
		GlobalConstants.Coord tempCoord = stCtrl.shootCoord;//获得原来飞船坐标
		tempCoord.x = GridMaxX - 1;//行设置为cube矩阵x方向最大值
		// Walks down while the cell below is empty. Example: GridMaxX 10 with cubes in rows 0-3
		// stops at x = 4, then 1119 gives 3, and the shot lands at x+1 = 4. An empty column ends
		// at -1 and lands at row 0.
		while(cubeGrid[tempCoord.x-1,tempCoord.y] == null){//x-1的大于-1的数组方向上移动，机舱
			tempCoord.x--;
			if(tempCoord.x == 0){
				break;
			}
		}
		tempCoord.x -= 1;
		stCtrl.shootCoord = tempCoord;
	}
	
	//道具开始产生
	private IEnumerator StartGenerateItem(){
		
		// Uses scaled time, so it starts itemGenerationDelay seconds after Start.
		yield return new WaitForSeconds(itemGenerationDelay);
		_itemsCtrl.StartGeneratingItem();
	}
	
	//道具代码以下
	
	public void UserItemGauge(){
		//获得道具之后操作，gaugelevel档次值增加，发射Cube长度加长，强度加强
		_soundCtrl.PlaySEItem();
		// The UI breath effects are chosen by the level before the increment.
		if(_gaugeLevel == 1){
			_uiCtrl.ShowGaugeBreathLv2();
		}
 		if(_gaugeLevel == 2){
			_uiCtrl.StopGaugeBreathLv2();
			_uiCtrl.ShowGaugeBreathLv3();
		}
		if(_gaugeLevel == 3){
			_uiCtrl.StopGaugeBreathLv3();
			_uiCtrl.ShowGaugeBreath();
		} 

		_gaugeLevel++;
		_gaugeLevel = _gaugeLevel > 4? 4 :_gaugeLevel;//最大值为4
		// Puts the count just above the new level's threshold so UpdateClearNum keeps that level.
		// Example: thresholds {5,10,20,30} with a new level of 1 give a count of 6, which falls in
		// (5,10].
		_gaugeClearNum = gaugeLevelNum[_gaugeLevel-1] + 1;//根据gaugeLevel档次来获得需要叠加的值

		_uiCtrl.UpdateGuage(_gaugeLevel);//更新gauge档次值后更新UI显示界面
		
		_uiCtrl.ShowItemBarGauge();//显示获得gauge图标
	}

	/// <summary>
	/// Fills the whole queue with the waiting cube's type. The waiting cube itself is unchanged.
	/// </summary>
	public void UserItemSame(){
		//将发射队列全部设为当前发射cube的类型
		_soundCtrl.PlaySEItem();
		GlobalConstants.CubeType temp = _currentCube.GetComponent<CubeCtrl>().type;
		_cubeQueue.Clear();//清空发射队列
		for(int i = 0; i < CubeQueueSize; i++){
			_cubeQueue.Add(temp);//使之全部成为发射物类型
		}
		_uiCtrl.UpdateCubeQueue(_cubeQueue);//更新UI队列显示
		
		_uiCtrl.ShowItemBarSame();//显示获得相似图标
	}
	
	public void UserItemTime(){
		//道具效果，时间增加，cube矩阵停止移动，道具和陨石停止运动，底线以下的陨石和流星被销毁
		_soundCtrl.PlaySEItem();
		// Moves the row timer forward by the item duration, which delays the next row by that
		// much.
		_startTime +=itemTimeDuration;//开始时间增加固定时长
		_timeStoped = true;//布尔top值，告知别的方法该值处于增加状态
		earth.GetComponent<EarthCtrl>().SlowDown();//地球缓慢降低速度
		
		foreach (GameObject item in GameObject.FindGameObjectsWithTag("Item")) {
			item.GetComponent<ItemCtrl>().StopMoving();	//获得屏上所有道具，停止运动
		}
		foreach (GameObject item in GameObject.FindGameObjectsWithTag("Meteor")) {
			item.GetComponent<MeteorCtrl>().StopMoving();//获得屏幕内所有陨石，停止运动
		}
		// Meteors are stopped first, then those below deadLine are removed. Shooting stars are
		// removed only when their parent is named Obsticles.
		foreach (GameObject item in GameObject.FindGameObjectsWithTag("Meteor")) {
			if(item.transform.localPosition.y < deadLine.transform.localPosition.y){//点底线之下就kill它
				Destroy(item);
			}
		}
		foreach (GameObject item in GameObject.FindGameObjectsWithTag("ShootingStar")) {
			if(item.transform.parent.gameObject.name.Equals("Obsticles")){
				if(item.transform.localPosition.y < deadLine.transform.localPosition.y){//点底线之下就kill它
					Destroy(item);
				}				
			}
		}

		
		cubesRoot.GetComponent<Animator>().speed = 0;	//cube矩阵运动速度调为0，即停止，在计时结束时恢复
		
		
		// The earth, the items and the grid are restored when this coroutine ends.
		StartCoroutine(UserItemTimeEnd());	//时间流逝开始		
		_uiCtrl.ShowItemBarTime(itemTimeDuration);//显示获得时间增加图标
	}
	
	private IEnumerator UserItemTimeEnd(){
		
		//此时间后道具效果复位，便于重新激发该道具
		yield return new WaitForSeconds(itemTimeDuration);//过了固定时间之后
		// The earth's speed returns even while paused; only items, meteors and the animator wait
		// for the pause to end.
		earth.GetComponent<EarthCtrl>().SpeedUp();//地球速度恢复原来值
		_timeStoped = false;//标志位复原
		
		// Items, meteors and the grid animation resume only if the game is not paused. Otherwise
		// GameBackNormalSpeed resumes them.
		if(_pause == false){
			foreach (GameObject item in GameObject.FindGameObjectsWithTag("Item")) {
				item.GetComponent<ItemCtrl>().ResumeMoving();
			}
			foreach (GameObject item in GameObject.FindGameObjectsWithTag("Meteor")) {
				item.GetComponent<MeteorCtrl>().ResumeMoving();
			}
			cubesRoot.GetComponent<Animator>().speed = _glCtrl.currentStage.cubeMoveLeftRightSpeed;
		}
	}
	
	public bool GetTimeStop(){
		return _timeStoped;
	}
	
	//道具代码真以上
	
	public bool GetOnShooting(){
		return _onShooting;
	}
	
	public GameObject GetCurrentCube(){
		return _currentCube;
	}
	
	/// <summary>
	/// Arms the gauge only when a level has been earned and no shot is in flight. The next
	/// ShootCube then plays the strong sound and the grid process uses the gauge area.
	/// </summary>
	public void TriggerGuage(){
		//出发gauge或者说蓄力，确保飞船已经设置好发射cube
		if(_currentCube == null){
			return;
		}
		//飞船和cube已经设置好 & 不在发射中 & gauge 值不为0
		if(_gaugeLevel > 0 && _onShooting == false){
			_gauge = true;//进入gauge开始
			_uiCtrl.DisableGuage();//不进行gauge调出操作
			_currentCube.GetComponent<CubeCtrl>().TriggerGauge();//发射物增加相应gauge值
			_soundCtrl.PlaySEGuage();//播放gauge声效
		}
	}
	
	/// <summary>
	/// Called during the first pass of a gauge shot. It returns the gauge to level 0 and keeps the
	/// rest of that process from adding to the gauge count.
	/// </summary>
	private void UpdateGaugeAfterShoot(){

		//发射cube后gauge值获得处理，gauge值变为0，gauge的清除小炸到底线下也算清除但计入gauge操作，
		//发射底线下落清除cube调用--ClearBackLines，UpdateCubeGridAfterAllUserCubeTested--底线不计入gauge效果中
		
		_gaugeLevel = 0;
		_resGauge = true;
		_gaugeClearNum = 0;
		_gauge = false;//gauge是否启动置为false
		
		_uiCtrl.UpdateGuage(_gaugeLevel);//更新UI显示
		_uiCtrl.EnableGuage();//恢复启动gauge的条件，gauge进度条变为纯色
		_uiCtrl.StopGaugeBreath();
		_uiCtrl.StopGaugeBreathLv2();
		_uiCtrl.StopGaugeBreathLv3();
		
		
	}
	
	private void UpdateClearNum(){
		//根据游戏显示关卡分数达到本关要求使用得分做处理，没达到也是gauge值与每个cube得分为依据

		if(_pureClearNum >= _glCtrl.currentStage.clearCubeNum){//如果每次cube矩阵破坏值达到了要求，则游戏胜利
			
			// Clamped so the displayed result is at most the target.
			_pureClearNum = _glCtrl.currentStage.clearCubeNum;//如果想对超出设计关卡得分的用户做额外处理，pureclear一般用来当前消除方块数目（不包含gauge形成的方块）
			_uiCtrl.UpdateGameRez(_pureClearNum);//显示得分，记录分数达到百分百
			GameEndWin();
			return;
		}

		_uiCtrl.UpdateGameRez(_pureClearNum);//更新关卡得分
		
		// Level 4 is final until a gauge shot resets it.
		if(_gaugeLevel == 4){
			return;
		}	
		
		if(_gaugeClearNum > gaugeLevelNum[3]){//比gaugeLevelNum个gauge等级要做的清除等级都大，基本不可能发生
			_gaugeLevel = 4;
			_uiCtrl.UpdateGuage(_gaugeLevel);
		}	
		
		// Finds i where the count lies in (gaugeLevelNum[i], gaugeLevelNum[i+1]] and sets level
		// i+1. Example: {5,10,20,30} with 12 gives level 2. A count of 5 or less leaves the level
		// unchanged.
		for(int i = 0; i < 3; i++){//判断当前清除数属于哪个gauge等级
			if( gaugeLevelNum[i] < _gaugeClearNum && _gaugeClearNum <= gaugeLevelNum[i+1]){
				_gaugeLevel = i+1;//gaugeLevel等级增加
				if(_gaugeLevel == 2){
					_uiCtrl.ShowGaugeBreathLv2();
				}
				if(_gaugeLevel == 3){
					_uiCtrl.StopGaugeBreathLv2();
					_uiCtrl.ShowGaugeBreathLv3();
				}
				if(_gaugeLevel == 4){
					_uiCtrl.StopGaugeBreathLv3();
					_uiCtrl.ShowGaugeBreath();
				}
				_uiCtrl.UpdateGuage(_gaugeLevel);
				break;
			}
		}
		
	}
	
	
	//障碍控制器处理代码
	
	public void ObsticleStopShoot(){
		//障碍检查处理；内部状态设置为_stopShoot为true
		_stopShoot = true;
	}
	
	/// <summary>
	/// Meteor and common-ship hits each cost one life through GetHit.
	/// </summary>
	public void ObsticleHitByMeteor(){
		//障碍处理，碰到陨石
		GetHit();
	}
	
	/// <summary>
	/// Same effect as a meteor hit.
	/// </summary>
	public void ObsticleHitCommonShip(){
		GetHit();
		//障碍处理：碰到飞船
	}
	
}
