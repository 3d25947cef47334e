/*
 * Drives the game's start flow through the Host harness: the loading screen's sounds, bar and
 * timing, the home scene's bacterium waves and star button, and the select menu's parts, bonus
 * lock and scroll limits. Most tests call Player.Start first, then either wait in game time or
 * load a scene directly, and then check objects, sounds and the current Scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1-3 through the start's own layout (example/Player.cs).</summary>
public class StartTests : GameTest
{
    static GameObject Bacterium(int pos)
    {
        // Each spawn point "Pos<n>" holds at most the bacterium shown as its first child; an empty
        // point gives null.
        var parent = GameObject.Find("Pos" + pos).transform;
        return parent.childCount == 0 ? null : parent.GetChild(0).gameObject;
    }

    static void StartAt(string scene)
    {
        // Loading the scene right after Player.Start skips the loading-screen wait the first test
        // measures.
        Player.Start();
        Host.LoadScene(scene);
    }

    [Fact]
    public void LoadingScreenPlaysItsSoundsFillsTheBarInGameTimeThenOpensHome()
    {
        Player.Start();
        var load = GameObject.Find("LoadHome").GetComponent<LoadHome>();
        Host.Run(10);
        // Only the part after the last '/' of each played sound path is compared.
        Assert.Equal(new[] { "TakeOut", "Dog_Sound_heihei", "ThrowOut", "CrystalBreak", "TittleAppear", "Tittle" },
                     Host.Sounds.Select(s => s.Substring(s.LastIndexOf('/') + 1)));
        Assert.False(load.dbDog.gameObject.activeSelf);
        Assert.True(load.dbTittle.gameObject.activeSelf);
        // Ten seconds giving a fill near 0.1 implies about 100 s to fill, which the Time.time
        // range of 99–102 below confirms.
        Assert.InRange(load.bar.fillAmount, 0.09f, 0.11f);

        Host.Run(50);
        Assert.Equal(Player.LoadingScene, Scene);
        Reaches("elrivex_Home", 50);
        Assert.InRange(Time.time, 99f, 102f);
    }

    [Fact]
    public void HomeWelcomesSendsWavesOfBacteriaThatDieWhenTappedAndTheStarOpensTheMenu()
    {
        StartAt("elrivex_Home");
        Host.Run(4.5f);
        Assert.Equal(new[] { "BGM1", "welcome_luckdog", "welcome_learn_pinyin" }, Host.Sounds);
        Assert.True(GameObject.Find("HintPoint").activeSelf);

        Host.Run(3);
        var wave = new[] { Bacterium(0), Bacterium(1) };
        Assert.All(wave, b => Assert.Equal("bacteria(Clone)", b.name));
        Assert.Equal(new Vector3(-2, -1, 0), wave[0].transform.position);
        foreach (var b in wave) Host.Tap(b);
        Host.Run(1.1f);
        // Unity's overloaded == reports destroyed objects as null, so this passes once the tapped
        // bacteria are gone.
        Assert.All(wave, b => Assert.True(b == null));
        Assert.Contains("bacteria_die", Host.Sounds);

        // The next wave refills slot 0 within 2.5 more seconds.
        Host.Run(2.5f);
        Assert.NotNull(Bacterium(0));

        Host.Tap("StarButton");
        Host.Run(0.6f);
        Assert.Equal("elrivex_Select", Scene);
        NoErrors();
    }

    [Fact]
    public void ABacteriumTappedOnItsWayInStillLetsTheNextWaveCome()
    {
        StartAt("elrivex_Home");
        // At 2.2 s the bacteria are still arriving, earlier than the 7.5 s point where the first
        // test taps them.
        Host.Run(2.2f);
        var wave = new[] { Bacterium(0), Bacterium(1) };
        foreach (var b in wave) Host.Tap(b);
        Host.Run(5);
        Assert.All(wave, b => Assert.True(b == null));
        Assert.NotNull(Bacterium(0));
        NoErrors();
    }

    [Fact]
    public void MenuPartsOpenTheirSavedSceneAndTheAircraftOpensOnceUnlocked()
    {
        StartAt("elrivex_Select");
        var data = elrivexGameManager.getInstance().PermanentData;
        // The save maps key '2' to a scene name, which part2 then opens.
        data.LsceneName['2'] = "elrivex_Scene231";
        Host.Frame();
        Host.Tap("part2");
        Assert.Equal("elrivex_Scene231", Scene);

        // With the bonus flag set, the reload plays the lock's "Color" trigger, the particles
        // appear a second later, and the saved lock flag is false.
        data.b_elrivexScene444 = true;
        Host.LoadScene("elrivex_Select");
        Host.Run(1.5f);
        Assert.Equal(new[] { "Color" }, Host.Triggers(GameObject.Find("Lock").GetComponent<Animator>()));
        Assert.Null(GameObject.Find("fighterloopparticle"));
        Host.Run(1);
        Assert.NotNull(GameObject.Find("fighterloopparticle"));
        Assert.False(Saved().b_LocklpyScene444);

        Host.LoadScene("elrivex_Select");
        Host.Frame();
        Assert.Null(GameObject.Find("Lock"));
        Assert.NotNull(GameObject.Find("fighterloopparticle"));
        Host.Tap("AircraftButton");
        Assert.Equal("elrivex_Scene444", Scene);
        NoErrors();
    }

    [Fact]
    public void LockedBonusButtonStaysInTheMenu()
    {
        StartAt("elrivex_Select");
        Host.Frame();
        Assert.True(GameObject.Find("Lock").activeSelf);
        Host.Tap("AircraftButton");
        Host.Run(0.5f);
        Assert.Equal("elrivex_Select", Scene);
        NoErrors();
    }

    [Fact]
    public void DraggingTheMenuScrollsItWithinItsBounds()
    {
        StartAt("elrivex_Select");
        Host.Frame();
        var game = GameObject.Find("game");
        Host.Drag(game, new Vector3(1, 0, 0));
        Assert.InRange(game.transform.position.x, 0.9f, 1.1f);
        Host.Drag(game, new Vector3(-5, 0, 0));
        // A -5 drag from about 1 stops exactly at the -1.6 bound.
        Assert.Equal(-1.6f, game.transform.position.x);
        NoErrors();
    }
}
