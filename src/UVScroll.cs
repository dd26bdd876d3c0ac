/*
 * Scrolls the main texture offset of each listed material over time and resets every non-null one
 * to zero when the application quits.
 */
using UnityEngine;

public class UVScroll : MonoBehaviour
{
    [SerializeField] Vector2[] speeds;
    [SerializeField] Material[] materials;

    // Update is called once per frame
    void Update()
    {
        // speeds is indexed in step with materials, so it needs at least as many entries.
        for (var i = 0 ; i < materials.Length ; i++)
        {
            // Repeat wraps into [0, 1): at time 2.5 and speed 0.6, 1.5 becomes 0.5.
            var x = Mathf.Repeat(Time.time * speeds[i].x, 1);
            var y = Mathf.Repeat(Time.time * speeds[i].y, 1);
            var offset = new Vector2(x, y);

            if (materials[i] != null)
            {
                materials[i].SetTextureOffset("_MainTex", offset);
            }
        }
    }

    void OnApplicationQuit()
    {
        var offset = new Vector2(0f, 0f);
        for (var i = 0 ; i < materials.Length ; i++)
        {
            if (materials[i] != null)
            {
                materials[i].SetTextureOffset("_MainTex", offset);
            }
        }
    }
}
