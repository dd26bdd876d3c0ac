/*
 * Draws an immediate-mode GUI page inside a screen-sized scroll view and can overlay a result
 * window with a Close button. Each OnGUI pass applies the skin, opens the page scroll view, lets
 * subclasses draw through _OnGUI, then draws the result window last so it sits over their
 * controls. ShowResultWindow stores the text and raises the flag, and Close clears both.
 */
using UnityEngine;

public class BaseScene : MonoBehaviour
{
    bool _isShowingWindow;
    Vector2 _pageScrollPosition = new Vector2();
    string _windowText = string.Empty;
    Vector2 _scrollPosition = new Vector2();

    public GUISkin guiSkin;

    protected void OnGUI()
    {
        GUI.skin = guiSkin;

        var height = Screen.height;

        // The content height takes the larger screen side, so landscape screens still scroll
        // vertically; on 1920x1080 the view is 1920 tall, while a 0.95 width avoids horizontal
        // scrolling.
        if (Screen.width > Screen.height)
            height = Screen.width;

        var viewRect = new Rect(0, 0, Screen.width * 0.95f, height);
        _pageScrollPosition = GUI.BeginScrollView(new Rect(0, 0, Screen.width, Screen.height), _pageScrollPosition, viewRect);

        _OnGUI();
        DrawResultWindow();

        GUI.EndScrollView();
    }

    protected virtual void _OnGUI()
    {
    }

    protected void ShowResultWindow(string text)
    {
        _windowText = text;
        _isShowingWindow = true;
    }

    protected void DrawResultWindow()
    {
        if (_isShowingWindow)
        {
            var windowRect = new Rect(20, 20, Screen.width - 40, Screen.height - 40);
            windowRect = GUI.Window(0, windowRect, DrawResultWindowInner, "Result Window");
        }
    }

    void DrawResultWindowInner(int windowId)
    {
        if (_isShowingWindow)
        {
            var hMargin = 20;
            var vMargin = 20;

            if (GUI.Button(new Rect(hMargin, vMargin, Screen.width - 40 - hMargin * 2, 50), "Close"))
            {
                _windowText = string.Empty;
                _isShowingWindow = false;
            }

            // The content starts below the Close button (20 + 50 + 20 = 90) and has a fixed
            // 1000-pixel height, which sets the scroll range whatever the text length.
            var scrollContentRect = new Rect(hMargin, vMargin + 50 + 20, Screen.width - 40 - hMargin * 2, 1000);
            _scrollPosition = GUI.BeginScrollView(new Rect(20, 80, Screen.width - 80, Screen.height - 200), _scrollPosition, scrollContentRect, false, true);
            GUI.Box(scrollContentRect, _windowText);
            GUI.EndScrollView();
        }
    }
}
