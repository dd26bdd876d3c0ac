// Scene Result: the one short BaseScene subclass; its button shows the command line's text.
using UnityEngine;

public class ResultScene : BaseScene
{
    public string text;

    protected override void _OnGUI()
    {
        if (GUI.Button(new Rect(20, 20, 200, 50), "Show"))
            ShowResultWindow(text);
    }
}
