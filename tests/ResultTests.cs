/*
 * Loads the Result scene alone and uses the host's GUI log to check three things. No window is
 * drawn at first, Show opens it with the text, and Close removes it.
 */
using UnityEngine;
using Xunit;

public class ResultTests : Play
{
    [Fact]
    public void ShowOpensTheResultWindowWithTheTextAndCloseEmptiesIt()
    {
        Host.LoadFirstScene("Result");
        Wait(0.1f);
        Assert.DoesNotContain(Host.Gui, l => l.StartsWith("window"));

        Host.PressButton("Show");
        Wait(1 / 60f);
        Assert.Contains(Host.Gui, l => l.StartsWith("window \"Result Window\""));
        Assert.Contains(Host.Gui, l => l.StartsWith("box \"hello result\""));

        Host.PressButton("Close");
        Wait(1 / 60f);
        Wait(1 / 60f);
        Assert.DoesNotContain(Host.Gui, l => l.StartsWith("window"));
    }
}
