/*
 * Exercises the back, home and quit controls through the test host. Each test starts the player or
 * loads a scene, then taps objects or presses Escape and runs the clock. It then checks the
 * current scene, the log and sound lists, the saved data and the quit flag. LessonWithBackButton
 * is the shared setup: it loads a lesson scene and lays a working back button onto it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 4 and 5: Back, Home and Quit, in the scenes the start lays out and a lesson scene.</summary>
public class BackHomeQuitTests : GameTest
{
    static GameObject LessonWithBackButton(string scene)
    {
        Host.LoadScene(scene);
        GameObject back = null;
        // The button gets a Button, an AudioSource holding a "click" clip and elrivexButtonBack,
        // so a tap is heard in Host.Sounds. The Frame after laying lets the new components run
        // once before the button is returned.
        Host.Lay(() =>
        {
            back = Obj("BackButton");
            back.AddComponent<Button>();
            back.AddComponent<AudioSource>().clip = Clip("click", 0.3f);
            back.AddComponent<elrivexButtonBack>();
        });
        Host.Frame();
        return back;
    }

    [Fact]
    public void BackSavesTheLessonResumePointOnceAndPartOneOpensIt()
    {
        Player.Start();
        var back = LessonWithBackButton("elrivex_Scene153");
        Host.Tap(back);
        // The second tap comes before any scene change. The single matching log line asserted
        // below means a double tap must still load the select scene only once.
        Host.Tap(back);
        Assert.Equal("elrivex_Scene153", Scene);
        // Right after the taps the lesson scene is still current; the switch shows only once half
        // a second has run.
        Host.Run(0.5f);
        Assert.Equal("elrivex_Select", Scene);
        Assert.Single(Host.Log, l => l == "Scene loaded: elrivex_Select");
        Assert.Contains("click", Host.Sounds);
        var saved = Saved();
        Assert.Equal("elrivex_Scene153", saved.LsceneName['1']);

        // The resume point was saved under key '1', and tapping "part1" is expected to reopen that
        // lesson.
        Host.Tap("part1");
        Assert.Equal("elrivex_Scene153", Scene);
        NoErrors();
    }

    [Fact]
    public void EscapeGoesBackFromTheBonusSceneAndSavesNothing()
    {
        Player.Start();
        LessonWithBackButton("elrivex_Scene444");
        Host.Key(KeyCode.Escape);
        Host.Run(0.5f);
        Assert.Equal("elrivex_Select", Scene);
        // Escape leaves scene 444 the same way the back button does, but this scene's name must
        // not appear among any saved resume points.
        Assert.DoesNotContain("elrivex_Scene444", elrivexGameManager.getInstance().PermanentData.LsceneName.Values);
        NoErrors();
    }

    [Fact]
    public void HomeButtonAndEscapeLoadHome()
    {
        Player.Start();
        Host.LoadScene("elrivex_Select");
        Host.Frame();
        Host.Tap("HomeButton");
        Host.Run(0.5f);
        Assert.Equal("elrivex_Home", Scene);

        Host.LoadScene("elrivex_Select");
        Host.Frame();
        Host.Key(KeyCode.Escape);
        Host.Run(0.5f);
        Assert.Equal("elrivex_Home", Scene);
        NoErrors();
    }

    [Fact]
    public void FirstEscapeShowsTheFadingTipASecondInsideItQuits()
    {
        Player.Start();
        Host.LoadScene("elrivex_Home");
        var tip = GameObject.Find("QuitTip").GetComponent<Image>();
        Host.Key(KeyCode.Escape);
        Assert.InRange(tip.color.a, 0.9f, 1f);
        // Right after the first Escape the tip's alpha is between 0.9 and 1; after 1.1 seconds it
        // is fully transparent.
        Host.Run(1.1f);
        Assert.Equal(0f, tip.color.a);

        // Once the tip has faded, Escape counts as a first press again and does not quit. A second
        // press 0.3 seconds later falls inside the tip's time and sets Host.Quit.
        Host.Key(KeyCode.Escape);
        Assert.False(Host.Quit);
        Host.Run(0.3f);
        Host.Key(KeyCode.Escape);
        Assert.True(Host.Quit);
        NoErrors();
    }
}
