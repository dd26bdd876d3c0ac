/*
 * Spawns items at random intervals while generation is switched on and the game is running. Update
 * skips frames during pause, time stop or game end. When the elapsed time since the last spawn
 * passes the current interval, it draws a new interval and a weighted item type from the current
 * stage's chance table. GenerateItem creates the matching prefab and records it, and DestroyItem
 * removes it from that record and from the scene.
 */
using UnityEngine;
using System.Collections;

public class ItemsCtrl : MonoBehaviour {
    public int minGenerationInterval; // 아이템 출현간격(sec)　최소
    public int maxGenerationInterval; // 아이템 출현간격(sec)　최대

    public GameObject prefab_itemGuage; // ゲージアイテムのプレハブ
    public GameObject prefab_itemSame; // 揃い易くなるアイテムのプレハブ
    public GameObject prefab_itemTime; // 残り時間が増えるアイテムのプレハブ

    private ArrayList _currentItems; // 이미 나와 있는 아이템 목록

    private bool _itemStarted;  // 아이템 기동이 완료되었는지를 표시하는 플래그
    private float _currentGenerationInterval; // 다음 아이템 제조 시간

    private float _startTime; // 아이템 출현가격 제어용 타이머

    public GameObject itemWallLeft;
    public GameObject itemWallRight;
    
    private GlobalCtrl _glCtrl;
    private GameCtrl _gCtrl;

    // Awake used for local initialization
    void Awake() {
        // 아이템 초기화
        _currentItems = new ArrayList();

        _itemStarted = false;

        //  GlobalControll본체（인스턴스）을 취득해  둔다
        _glCtrl = GameObject.FindWithTag("GlobalCtrl").GetComponent<GlobalCtrl>();

		// 스테이지 3은 아이템이 자주 나오는 스테이지이므로 유예 기간으로 처리
		if (_glCtrl.currentStage.stageNum == 3) {
       		// The integer overload of Random.Range excludes its upper bound: with min 5 and max
       		// 10, normal stages wait 5 to 9 seconds, and stage 3 waits 5 to 12 before its first
       		// item.
       		_currentGenerationInterval = Random.Range(minGenerationInterval, maxGenerationInterval+3);
		} else {
       		_currentGenerationInterval = Random.Range(minGenerationInterval, maxGenerationInterval);
		}
    }

    // use for initialization
    void Start() {
        _gCtrl = GameObject.FindWithTag("GameCtrl").GetComponent<GameCtrl>();
    }

     void Update() {
        // Nothing spawns and the timer is not reset while any of these states hold, so a long
        // pause can make an item appear right after resuming.
        if (_gCtrl.GetGamePause() || _gCtrl.GetTimeStop() || _gCtrl.GetGameEnd() == true) {
            return;
        }

		if (_itemStarted == true && _gCtrl.GetGameEnd() == false) {
		    // An empty chance table means the stage has no items; this check also keeps
		    // GenerateItemType from indexing an empty array.
		    if (_glCtrl.currentStage.itemsChance.Length == 0) {
		        return;
		    }
		
	        // The interval counts from the last spawn or from StartGeneratingItem, which must be
	        // called first to set the start time.
	        if (Time.time - _startTime > _currentGenerationInterval) {
	            _startTime = Time.time;
	
	            // Later intervals drop the stage 3 extension.
	            _currentGenerationInterval = Random.Range(minGenerationInterval, maxGenerationInterval);
	            
	            this.GenerateItem(this.GenerateItemType());
	        }
		}
     }

    public void StartGeneratingItem() {
        _itemStarted = true;
        _startTime = Time.time;
    }

	public void EndGeneratingItem() {
		_itemStarted = false;
	}

    GlobalConstants.ItemType GenerateItemType() {
        GlobalConstants.ItemChance[] itemChances = _glCtrl.currentStage.itemsChance;

        int[] allChance = new int[itemChances.Length];
        // 累積加算の追加を行なう
        allChance[0] = itemChances[0].chance;
        for (int i = 1; i < itemChances.Length;++i) {
            allChance[i] = allChance[i - 1] + itemChances[i].chance;
        }
        
        // Draws a number from 1 to the total: with a total of 100, Random.Range gives 0 to 99, and
        // adding 1 gives 1 to 100.
        int random = Random.Range(0, allChance[allChance.Length-1]) + 1;

        // 乱数がどの範囲に入るか確認
        // 첫 요소만 1부터이므로특별한 처리
        if (random <= allChance[0]) {
            return itemChances[0].type;
        }

        // A draw of 65 falls in the range (50, 80] and picks the second entry.
        for (int i = 1; i < allChance.Length; ++i) {
            if (allChance[i - 1] < random && random <= allChance[i]) {
                return itemChances[i].type;
            }
        }

        // Reached only if no range matches, and then the gauge item is used.
        return GlobalConstants.ItemType.ItemType_Gauge;
    }

    
    // 아이템 추가
    public void GenerateItem(GlobalConstants.ItemType g_type) {
        GameObject itemBase;

        switch (g_type) {
            // 게이지 보충 모양
            case GlobalConstants.ItemType.ItemType_Gauge:
                itemBase = (GameObject)Instantiate(prefab_itemGuage, Vector3.zero, Quaternion.identity);
                itemBase.GetComponent<ItemCtrl>().SetItemType(GlobalConstants.ItemType.ItemType_Gauge);
                break;

            // 같은 색이 모이기 쉬워지는 모양
            case GlobalConstants.ItemType.ItemType_Same:
                itemBase = (GameObject)Instantiate(prefab_itemSame, Vector3.zero, Quaternion.identity);
                itemBase.GetComponent<ItemCtrl>().SetItemType(GlobalConstants.ItemType.ItemType_Same);
                break;
                
            // 제한시간이 길어지는 모양
            case GlobalConstants.ItemType.ItemType_Time:
                itemBase = (GameObject)Instantiate(prefab_itemTime, Vector3.zero, Quaternion.identity);
                itemBase.GetComponent<ItemCtrl>().SetItemType(GlobalConstants.ItemType.ItemType_Time);
                break;

            default:
                // Unknown types fall back to the gauge prefab.
                itemBase = (GameObject)Instantiate(prefab_itemGuage, Vector3.zero, Quaternion.identity);
                itemBase.GetComponent<ItemCtrl>().SetItemType(GlobalConstants.ItemType.ItemType_Gauge);
                break;
        }

        // Keeps every spawned item until DestroyItem removes it.
        _currentItems.Add(itemBase);
    }


    // 아이템 삭제
    public void DestroyItem(GameObject g_item) {
        _currentItems.Remove(g_item);
        Destroy(g_item);
    }
}
