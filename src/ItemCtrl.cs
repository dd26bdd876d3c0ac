/*
 * Drives one falling item. Awake parks it off screen under the "Items" object. SetItemType binds
 * the matching GameCtrl handler and then launches it from above the screen at a random position.
 * Side walls reverse its horizontal motion. Touching the bottom wall removes it, and touching the
 * spaceship runs the handler before removal. StopMoving and ResumeMoving pause and restore its
 * velocity.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof (UISprite))]
public class ItemCtrl : MonoBehaviour
{
    private const string spNameItemGauge = "ItemGauge";
    private const string spNameItemSame = "ItemSame";
    private const string spNameItemTime = "ItemTime";
    

	public GlobalConstants.ItemType type;
    private UISprite _sp;

	public List<EventDelegate> deleList_useItem;

    public float basicSpeed;

	private Vector3 _oldSpeed;
	private bool _stoped;

    void Awake() {
        GameObject parent = GameObject.Find("Items");
        this.transform.parent = parent.transform;

        // The item waits off screen until StartMoving places it.
        Vector3 localPos = new Vector3(-800, -800, 1);
        this.transform.localPosition = localPos;

        this.transform.localScale = Vector3.one;

        _sp = this.GetComponent<UISprite>();

		_stoped = false;
    }
    
    // Update is called once per frame
    void Update() {
    }

    public void SetItemType(GlobalConstants.ItemType g_type) {
        this.type = g_type;

		GameCtrl gCtrl = GameObject.FindWithTag("GameCtrl").GetComponent<GameCtrl>();
		
		switch (g_type) {
		    case GlobalConstants.ItemType.ItemType_Gauge:
				// The handler is bound by method name, so the GameCtrl method must exist under
				// exactly this name.
				this.deleList_useItem.Add(new EventDelegate(gCtrl, "UserItemGauge"));
				_sp.name = spNameItemGauge;
		        break;
                
            case GlobalConstants.ItemType.ItemType_Same:
				this.deleList_useItem.Add(new EventDelegate(gCtrl, "UserItemSame"));
				_sp.name = spNameItemSame;
                break;
                
            case GlobalConstants.ItemType.ItemType_Time:
				this.deleList_useItem.Add(new EventDelegate(gCtrl, "UserItemTime"));
				_sp.name = spNameItemTime;
                break;
            
            default:
                break;
		}

        StartMoving();
    }

    void StartMoving() {
		GameCtrl gCtrl = GameObject.FindWithTag("GameCtrl").GetComponent<GameCtrl>();

        // Spawns within the middle 80% of the UI width and 20 units above the top edge.
        this.transform.localPosition = new Vector3(
            Random.Range(-0.4f * gCtrl.uiWidth, 0.4f * gCtrl.uiWidth),
            0.5f * gCtrl.uiHight + 20,
            0);

        
        // Picks left or right with even odds.
        float multiX = (Random.Range(0.0f, 1.0f) < 0.5 ? 1 : -1); 

        // With basicSpeed 100, the horizontal speed is 60 to 200 in either direction and the
        // vertical speed is a steady 100 downward.
        this.rigidbody.velocity = new Vector3(
            multiX * Random.Range(0.6f * basicSpeed, 2 * basicSpeed),
            -1 * basicSpeed,
            0);
    }
    
    void OnTriggerEnter(Collider g_col) {
        if (g_col.name.Equals("WallLeft") || g_col.name.Equals("WallRight")) {
            Vector3 v = this.rigidbody.velocity;
            v.x = -1 * v.x;
            this.rigidbody.velocity = v;
        }
        else if (g_col.name.Equals("WallEnd")) {
            this.DestroyItem();
        }

        else if (g_col.name.Equals("UISpaceship")) {
            // Runs the bound handler before removal so the effect applies once, on pickup.
            EventDelegate.Execute(this.deleList_useItem);

            this.DestroyItem();
        }
    }

	/* destroy item */
    void DestroyItem() {
        // Removal goes through ItemsCtrl so its list of live items stays in step with the scene.
        GameObject.FindWithTag("GameCtrl").GetComponent<ItemsCtrl>().DestroyItem(this.gameObject);
    }

	/* stop item */
	public void StopMoving() {
        _oldSpeed = this.rigidbody.velocity;
        this.rigidbody.velocity = Vector3.zero;
		_stoped = true;
	}

	/* resume item */
	public void ResumeMoving() {
		// Restores the saved velocity only after a StopMoving call; otherwise the current velocity
		// is left as it is.
		if (_stoped  == true) {
			this.rigidbody.velocity = _oldSpeed;
		}
		
		_stoped = false;
	}
}
