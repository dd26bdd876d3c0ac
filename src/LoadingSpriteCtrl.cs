/*
 * Animates a loading spinner by switching the sprite frame at a fixed interval, forever.
 */
using UnityEngine;
using System.Collections;

public class LoadingSpriteCtrl : MonoBehaviour {
    public float interval;

	// Use this for initialization
	void Start () {
        StartCoroutine(AnimRotating());
    }

    // ローディングスプライト
    IEnumerator AnimRotating() {
        int i = 1;
        while (true) {
            yield return new WaitForSeconds(interval);
            ++i;
            // Frames run loading02 through loading07 and then wrap to loading01, each name padded
            // to two digits.
            if (i == 8) {
                i = 1;
            }

            GetComponent<UISprite>().spriteName = "loading" + i.ToString("D2");
        }
    }

}
