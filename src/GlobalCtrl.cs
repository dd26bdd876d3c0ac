/*
 * Keeps the stage table, the current stage and the player's saved progress in one object that
 * lives across scene loads. Awake removes extra copies found by the "GlobalCtrl" tag and then
 * loads the user record. Start keeps the object alive between scenes and fixes the frame rate.
 * Each public method that changes the user record writes the whole record back to PlayerPrefs
 * through SaveUser.
 */
using UnityEngine;

public class GlobalCtrl : MonoBehaviour {
    
    public GlobalConstants.Stage currentStage;
    public GlobalConstants.Stage[] stages;
    public GlobalConstants.User user;

    void Awake () {
        // 중복된 인스턴스는 삭제한다
        if (GameObject.FindGameObjectsWithTag("GlobalCtrl").Length > 1) {
            Destroy(this.gameObject);
        }

        ReadUser();
    }

    // Use this for initialization
    void Start () {
        DontDestroyOnLoad(this.gameObject);

        Application.targetFrameRate = 60;
    }

    // Game 처음으로 돌아가기
    public void RestartGame() {
        // Reloads the "MainGame" scene; this object survives the load, so user progress and stage
        // data stay in memory.
        Application.LoadLevel("MainGame");
    }

    // User기초 정보 초기화
    public void ResetUser() {
        // Clears tutorials 1 to 4 only; the unlocked stage and tutorial0 keep their values.
        user.inited = 1;
        user.tutorial1 = 0;
        user.tutorial2 = 0;
        user.tutorial3 = 0;
        user.tutorial4 = 0;

        SaveUser();
    }

    // 스테이지 해방하기
    public void UnclockStage() {
        ++user.stage;
        // Caps unlocking at stage 8: with stage 8, the increment gives 9, and the clamp sets it
        // back to 8.
        user.stage = (user.stage > 8 ? 8 : user.stage);
		SaveUser();
    }

    // #################################
    // Get User locale Information
    // #################################
    void ReadUser() {
        // PlayerPrefs.GetInt returns 0 for a missing key, so on a first run inited reads as 0 and
        // the defaults are created and saved.
        user.inited = PlayerPrefs.GetInt("user_inited");

        // 초기화 필요
        if (user.inited == 0) {
            InitUser();
            SaveUser();
        }
        else {
            user.stage = PlayerPrefs.GetInt("user_stage");
            user.tutorial0 = PlayerPrefs.GetInt("user_tutorial0");
            user.tutorial1 = PlayerPrefs.GetInt("user_tutorial1");
            user.tutorial2 = PlayerPrefs.GetInt("user_tutorial2");
            user.tutorial3 = PlayerPrefs.GetInt("user_tutorial3");
            user.tutorial4 = PlayerPrefs.GetInt("user_tutorial4");
        }
    }

    // User기초 정보 초기화
    void InitUser() {
        user.inited = 1;
        
        // A new player starts with stage 1 unlocked and no tutorials seen.
        user.stage = 1;

        user.tutorial0 = 0;
        user.tutorial1 = 0;
        user.tutorial2 = 0;
        user.tutorial3 = 0;
        user.tutorial4 = 0;
    }

    // User기초 정보 저장
    void SaveUser() {
        // Writes every field on each call, so the stored record always matches the whole in-memory
        // struct.
        PlayerPrefs.SetInt("user_inited", user.inited);

        PlayerPrefs.SetInt("user_stage", user.stage);

        PlayerPrefs.SetInt("user_tutorial0", user.tutorial0);
        PlayerPrefs.SetInt("user_tutorial1", user.tutorial1);
        PlayerPrefs.SetInt("user_tutorial2", user.tutorial2);
        PlayerPrefs.SetInt("user_tutorial3", user.tutorial3);
        PlayerPrefs.SetInt("user_tutorial4", user.tutorial4);
    }

    // set specified tutorial
    public void SetTutorial(int g_tutorial) {
        // Numbers outside 0 to 4 change no flag, but the record is still saved.
        switch (g_tutorial) {
        case 0:
            user.tutorial0 = 1;
            break;

        case 1:
            user.tutorial1 = 1;
            break;

        case 2:
            user.tutorial2 = 1;
            break;

        case 3:
            user.tutorial3 = 1;
            break;

        case 4:
            user.tutorial4 = 1;
            break;

        default:

            break;
        }

        SaveUser();
    }

}
