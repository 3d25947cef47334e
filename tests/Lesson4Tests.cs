/*
 * Drives each scene of Lesson 4 through the shared Host: a test loads a scene, builds its objects
 * inside Host.Lay by filling the scene manager's fields, then advances simulated time with Run or
 * RunUntil and taps, presses or drags. It then checks the sounds played, object states, the saved
 * LevelLock entry and the scene loaded next. Clip names act as the observable output, so the test
 * can read which letter, tone, card or syllable was voiced. Each scene with several tests has a
 * Lay helper that the full-path test and the edge-case test share. The helpers at the bottom build
 * the prefabs and characters that the managers expect.
 */
using System.Linq;
using DragonBones;
using FireFangFighter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Lesson 4, scene by scene: 411 → 412 → 421 → 422 → 423 → 431 → 441 → 442 → 443 → elrivex_Select.
/// Voices are blank 0.2 s clips; characters start where their scripts walk them, so walks are short.
/// </summary>
public class Lesson4Tests : LessonTest
{
    /// <summary>
    /// The robot is built tappable so that Host.Tap with the name "Robot" can reach it once the
    /// hint is shown.
    /// </summary>
    [Fact]
    public void Scene411_TapRobotAfterTheDialogueGoesTo412()
    {
        Host.LoadScene("elrivex_Scene411");
        GameObject hint = null;
        Host.Lay(() =>
        {
            Camera();
            var s = Manager<elrivex_Scene411>();
            s.ButtonBack = Back(); s.ButtonSkip = Skip();
            s.dog = MakeDog(new Vector3(3, -3));
            s.robot = MakeRobot(new Vector3(-2, -3), tappable: true);
            s.hintPoint = hint = Hidden("hintPoint");
            Clips(s, 0.2f);
        });
        // RunUntil's result feeds Assert.True, so the test fails if the hint is not active within
        // 5 seconds of simulated time.
        Assert.True(Host.RunUntil(() => hint.activeSelf, 5));
        // Compared as an exact sequence, so an extra, missing or reordered voice line fails the
        // test.
        Assert.Equal(new[] { "dogVoice1", "robotVoice1", "dogVoice2" }, Host.Sounds);
        Host.Tap("Robot");
        Reaches("elrivex_Scene412", 2);
    }

    [Fact]
    public void Scene412_ThreeLettersThenTonesThenNextSavesAndGoesTo421()
    {
        Host.LoadScene("elrivex_Scene412");
        elrivex_Scene412 s = null;
        Host.Lay(() =>
        {
            Camera();
            s = Manager<elrivex_Scene412>();
            s.ButtonBack = Back(); s.ButtonSkip = Skip();
            s.NextAndReplayButton = Hidden("NextAndReplay");
            s.nextButton = Btn("next", s.NextAndReplayButton);
            s.replayButton = Btn("replay", s.NextAndReplayButton);
            s.microphone = Mic();
            // Letter412 and Tone412 each build three items, indexed 0 to 2; letter i's voice clip
            // is named "letter" + i.
            s.Letters = Enumerable.Range(0, 3).Select(Letter412).ToArray();
            s.LetterTones = Enumerable.Range(0, 3).Select(Tone412).ToArray();
            s.PyBg = Add<SpriteRenderer>("PyBg");
            Clips(s, 0.2f);
        });
        // The 40-second limit has to cover all three letters and their tone rounds.
        Assert.True(Host.RunUntil(() => s.NextAndReplayButton.activeSelf, 40));
        // Filtering on the "letter" prefix checks that the three letters were voiced in index
        // order.
        Assert.Equal(new[] { "letter0", "letter1", "letter2" }, Host.Sounds.Where(n => n.StartsWith("letter")));
        // 12 is three tone objects times four clips each: Tone412(i) names its clips "tone" + i +
        // "_0" through "_3".
        Assert.Equal(12, Host.Sounds.Count(n => n.StartsWith("tone")));
        Host.Tap(s.nextButton.gameObject);
        Reaches("elrivex_Scene421", 1);
        // LevelLock is indexed by scene number, so 412 marks this scene as done.
        Assert.True(Saved().LevelLock[412]);
    }

    [Fact]
    public void Scene421_PopTheBubblesOfEachLetterThenNextSavesAndGoesTo422()
    {
        var s = Lay421();
        // Each round pairs a letter with the first decoration built for it, in the order ao, ou,
        // iu that the scene is expected to ask for.
        foreach (var (letter, deco) in new[] { ("ao", s.GameObject_ao[0]), ("ou", s.GameObject_ou[0]), ("iu", s.GameObject_iu[0]) })
        {
            // Waits until each of the eight slots holds exactly one bubble, meaning the round has
            // finished spawning.
            Assert.True(Host.RunUntil(() => s.CreatPos.All(p => p.childCount == 1), 10));
            // The newest "say_" sound must name this round's letter, so the letter is voiced
            // before the player taps.
            Assert.Equal("say_" + letter, Host.Sounds.Last(n => n.StartsWith("say_")));
            // Bubbles are copies of the prefabs named "bubble_ao" and so on, so Contains picks
            // this round's letter even if the copy's name has a suffix.
            var right = s.CreatPos.Select(p => p.GetChild(0).gameObject).Where(b => b.name.Contains(letter)).ToList();
            // Three to five of the eight slots are expected to hold the right letter.
            Assert.InRange(right.Count, 3, 5);
            foreach (var bubble in right) Host.Tap(bubble);
            // Once every right bubble is popped, the letter's decoration must be hidden within 3
            // seconds.
            Assert.True(Host.RunUntil(() => !deco.activeSelf, 3));
        }
        Assert.True(Host.RunUntil(() => s.nextButton.gameObject.activeSelf, 10));
        Host.Tap(s.nextButton.gameObject);
        Reaches("elrivex_Scene422", 6);
        Assert.True(Saved().LevelLock[421]);
    }

    [Fact]
    public void Scene421_AWrongTapWhileTheLastBubblesSpawnLeavesOneBubbleInEachSlot()
    {
        var s = Lay421();
        // Slot 5 is the sixth of eight, so this catches the moment while slots 6 and 7 may still
        // be filling.
        Assert.True(Host.RunUntil(() => s.CreatPos[5].childCount == 1, 10));
        // Taps a bubble from the first five slots that is not "ao", the first round's letter, so
        // the tap is wrong.
        Host.Tap(s.CreatPos.Take(5).Select(p => p.GetChild(0).gameObject).First(b => !b.name.Contains("ao")));
        Host.Run(0.5f);
        // Half a second later, each of the eight slots must hold exactly one bubble: the wrong tap
        // must neither empty a slot nor leave one with a duplicate.
        Assert.All(s.CreatPos, p => Assert.Equal(1, p.childCount));
    }

    static elrivex_Scene421 Lay421()
    {
        Host.LoadScene("elrivex_Scene421");
        elrivex_Scene421 s = null;
        Host.Lay(() =>
        {
            Camera();
            s = Manager<elrivex_Scene421>();
            s.ButtonBack = Back(); s.ButtonSkip = Skip();
            // The next button starts hidden so that the tests can wait for it to appear.
            s.nextButton = Btn("next"); s.nextButton.gameObject.SetActive(false);
            s.dog = MakeDog(new Vector3(2.66f, -3.77f));
            s.robot = MakeRobot(new Vector3(0.07f, -3.66f));
            s.alien = MakeAlien(new Vector3(-5, -3));
            // Eight slots on a row at y = 2, with x = -7 + 2i: slot 0 at -7, slot 7 at 7.
            s.CreatPos = Enumerable.Range(0, 8).Select(i => Obj("pos" + i, null, new Vector3(-7 + 2 * i, 2)).transform).ToArray();
            var shelf = Shelf();
            // Prefab order ao, ou, iu matches the order of CuLetterClips and of the decorations
            // below.
            s.BubbleLetterPrefab = new[] { "ao", "ou", "iu" }.Select(n => Target("bubble_" + n, shelf)).ToArray();
            s.CuLetterClips = new[] { Clip("say_ao", 0.2f), Clip("say_ou", 0.2f), Clip("say_iu", 0.2f) };
            s.GameObject_ao = new[] { Obj("deco_ao") };
            s.GameObject_ou = new[] { Obj("deco_ou") };
            s.GameObject_iu = new[] { Obj("deco_iu") };
            Clips(s, 0.2f);
        });
        return s;
    }

    [Fact]
    public void Scene422_HoldEachVillainThreeSecondsThenSavesAndGoesTo423()
    {
        var s = Lay422();
        // The robot's bullet being shown is the cue that the villains can be held.
        Assert.True(Host.RunUntil(() => s.robotbullet.activeSelf, 10));
        foreach (var villain in s.allVillains)
        {
            // Presses on the villain's world position and holds for 3.1 s, just over the three
            // countdown sprites 3, 2, 1.
            Host.Press(villain.transform.position);
            Host.Run(3.1f);
            Host.Release();
            // Either frozen state counts, so the test does not depend on which freeze variant the
            // villain enters.
            Assert.True(Host.RunUntil(() => villain.GetCurSt() == Villain.VillainState.frozen_stand
                                          || villain.GetCurSt() == Villain.VillainState.ce_frozen_stand, 5));
        }
        Reaches("elrivex_Scene423", 10);
        Assert.True(Saved().LevelLock[422]);
    }

    [Fact]
    public void Scene422_AFrozenVillainUnderAnOffsetParentLandsOnItsFloor()
    {
        // With the holder at (2, 0), villain 0 is at local (-5, 1) but world (-3, 1), so world and
        // local coordinates differ.
        var s = Lay422(new Vector3(2, 0));
        Assert.True(Host.RunUntil(() => s.robotbullet.activeSelf, 10));
        var villain = s.allVillains[0];
        Host.Press(villain.transform.position);
        Host.Run(3.1f);
        Host.Release();
        // The jump-down clip marks the villain's landing.
        Assert.True(Host.RunUntil(() => Host.Sounds.Contains("jumpDown"), 5));
        // Local x must stay put after landing, and local y must equal 1, the y used for the
        // villain's start and for its LeftPos and RightPos. The floor is therefore measured in the
        // holder's space, not the world's.
        float x = villain.transform.localPosition.x;
        Host.Run(0.5f);
        Assert.Equal(x, villain.transform.localPosition.x);
        Assert.Equal(1f, villain.transform.localPosition.y);
    }

    /// <summary>The villains stand under one holder, which the editor may place off the origin.</summary>
    static elrivex_Scene422 Lay422(Vector3 holder = default)
    {
        Host.LoadScene("elrivex_Scene422");
        elrivex_Scene422 s = null;
        Host.Lay(() =>
        {
            Camera();
            s = Manager<elrivex_Scene422>();
            s.ButtonBack = Back(); s.ButtonSkip = Skip();
            s.robot = MakeRobot(new Vector3(-3.44f, -4.74f));
            s.dog = MakeDog(new Vector3(0.24f, -4.65f));
            s.robotbullet = Hidden("robotbullet");
            s.Handpoint = Hidden("Handpoint");
            s.timer = Hidden("timer");
            // The countdown renderer lives on the timer object and shows timerSprites in the order
            // 3, 2, 1.
            s.timerRenderer = s.timer.AddComponent<SpriteRenderer>();
            s.timerSprites = new[] { Sprite("3"), Sprite("2"), Sprite("1") };
            var villains = Obj("villains", null, holder);
            // MakeVillain places the three villains at x = -5, 0 and 5 under the holder.
            s.allVillains = Enumerable.Range(0, 3).Select(i => MakeVillain(i, villains)).ToArray();
            Clips(s, 0.2f);
        });
        return s;
    }

    [Fact]
    public void Scene423_TapEachStoneThenItsBubblesInToneOrderThenSavesAndGoesTo431()
    {
        var s = Lay423();
        // Stones are fed in layout order: ao, ou, iu.
        foreach (var stone in s.LetterStones)
        {
            Feed423(s, stone);
            // Letter423 names a stone's tone clips after it, for example "ao0" to "ao3", so the
            // count by prefix counts only this stone's sounds.
            Assert.Equal(8, Host.Sounds.Count(n => n.StartsWith(stone.name))); // four hints, four answers
        }
        Reaches("elrivex_Scene431", 10);
        Assert.True(Saved().LevelLock[423]);
    }

    [Fact]
    public void Scene423_TappingAnotherStoneWhileTheFedOneFliesToTheDogLeavesItWhereItIs()
    {
        var s = Lay423();
        Feed423(s, s.LetterStones[0]);
        // The mask hides once the fed stone starts flying to the dog; the second tap lands during
        // that flight.
        Assert.True(Host.RunUntil(() => !s.Mask.activeSelf, 3));
        Host.Tap(s.LetterStones[1]);
        Host.Run(2);
        // The fed stone ends up parented to the dog.
        Assert.True(s.LetterStones[0].transform.parent == s.dog.transform);
        // The other stone keeps the root parent it was built with.
        Assert.True(s.LetterStones[1].transform.parent == null);
        NoErrors();
    }

    /// <summary>Waits for the stone hint, taps the stone, then its four bubbles in tone order.</summary>
    static void Feed423(elrivex_Scene423 s, GameObject stone)
    {
        // The stone hint marks that a stone may be tapped.
        Assert.True(Host.RunUntil(() => s.hintpoint.activeSelf, 10));
        Host.Tap(stone);
        // Waits until each of the four bubble positions holds one letter bubble.
        Assert.True(Host.RunUntil(() => s.BubblePoss.All(b => b.transform.childCount == 1), 3));
        Host.Run(1.1f); // the four tone hints
        // Taps tones 0 to 3 in order. Single throws if no bubble, or more than one, carries a
        // tone, so the four bubbles must show four different tones.
        for (int tone = 0; tone < 4; tone++)
            Host.Tap(s.BubblePoss.Select(b => b.transform.GetChild(0).GetComponent<ElrivexLetter423>())
                                 .Single(l => l.GetCurTone() == tone).gameObject);
    }

    static elrivex_Scene423 Lay423()
    {
        Host.LoadScene("elrivex_Scene423");
        elrivex_Scene423 s = null;
        Host.Lay(() =>
        {
            Camera();
            s = Manager<elrivex_Scene423>();
            s.ButtonBack = Back(); s.ButtonSkip = Skip();
            s.robot = MakeRobot(new Vector3(2.87f, -4.02f));
            s.dog = MakeDog(new Vector3(-5, -4));
            s.LetterStones = new[] { "ao", "ou", "iu" }.Select((n, i) =>
            {
                // Stones sit at y = 3, with x = -4, 0 and 4, and each has a "glow" child.
                var stone = Target(n, null, new Vector3(-4 + 4 * i, 3));
                Obj("glow", stone);
                return stone;
            }).ToArray();
            s.BubblePoss = Enumerable.Range(0, 4).Select(i =>
            {
                // Bubble positions at y = -1, with x = -6, -2, 2 and 6, each carrying the
                // loop-move component.
                var b = Obj("bubble" + i, null, new Vector3(-6 + 4 * i, -1));
                b.AddComponent<elrivexLoopMoveSelf>();
                return b;
            }).ToArray();
            var shelf = Shelf();
            s.prefab_ao = Letter423("ao", shelf);
            s.prefab_ou = Letter423("ou", shelf);
            s.prefab_iu = Letter423("iu", shelf);
            s.Mask = Hidden("Mask");
            s.hintpoint = Hidden("hintpoint");
            s.HandPoint = Hidden("HandPoint");
            Clips(s, 0.2f);
        });
        return s;
    }

    [Fact]
    public void Scene431_TapRobotHearTheCardsThenNextBoardsSavesAndGoesTo441()
    {
        Host.LoadScene("elrivex_Scene431");
        elrivex_Scene431 s = null;
        AnimaEvents events = null;
        Host.Lay(() =>
        {
            Camera();
            s = Manager<elrivex_Scene431>();
            s.ButtonBack = Back(); s.ButtonSkip = Skip();
            s.robot = MakeRobot(new Vector3(1.82f, -0.45f), tappable: true);
            s.dog = MakeDog(new Vector3(1.82f, -0.45f));
            s.alien = MakeAlien(new Vector3(-3, 0));
            s.microphone = Mic();
            // View animators start disabled; the test watches their enabled flag to see when the
            // scene starts each view.
            s.view1 = Disabled("view1").gameObject;
            events = s.view1.AddComponent<AnimaEvents>();
            s.hintpoint = Hidden("hintpoint");
            s.view2 = Disabled("view2").gameObject;
            s.fighterLid = Add<SpriteRenderer>("fighterLid");
            s.view3 = Obj("view3");
            s.CurLetter = Letter431(s.view3);
            s.ShowAllLetter = Disabled("ShowAllLetter").gameObject;
            s.NextAndReplay = Hidden("NextAndReplay");
            s.NextButton = Btn("next", s.NextAndReplay);
            s.ReplayButton = Btn("replay", s.NextAndReplay);
            Clips(s, 0.2f);
        });
        // The ship's clip brings the robot and dog back out after they walked in.
        Assert.True(Host.RunUntil(() => s.view1.GetComponent<Animator>().enabled, 5));
        // While the ship clip runs, the robot is hidden.
        Assert.False(s.robot.gameObject.activeSelf);
        Host.Run(1);
        // No clip is attached, so the test fires the clip's event itself after one second.
        events.SetDogAndRobotTrue();
        Assert.True(Host.RunUntil(() => s.hintpoint.activeSelf, 5));
        Host.Tap("Robot");
        // The card view hides them, and going back to the ship shows them again.
        Assert.True(Host.RunUntil(() => s.view2.GetComponent<Animator>().enabled, 1));
        events.SetDogAndRobotFalse();
        Assert.True(Host.RunUntil(() => s.NextAndReplay.activeSelf, 30));
        // The three cards come from ClipSet("card", 3) and must be voiced as card0, card1, card2
        // in order.
        Assert.Equal(new[] { "card0", "card1", "card2" }, Host.Sounds.Where(n => n.StartsWith("card")));
        Host.Tap(s.NextButton.gameObject);
        // Next sends the "ToOne" trigger to the card view's animator to return to the ship.
        Assert.Contains("ToOne", Host.Triggers(s.view2.GetComponent<Animator>()));
        events.SetDogAndRobotTrue();
        Reaches("elrivex_Scene441", 10);
        Assert.True(Saved().LevelLock[431]);

        // The clip event that names a scene loads it.
        events.LoadNextScene("elrivex_Scene431");
        Reaches("elrivex_Scene431", 0.1f);
    }

    [Fact]
    public void Scene441_PressTheSaidInitialFiveTimesThenTheLeverSavesAndGoesTo442()
    {
        var s = Lay441();
        // Expected answers for prompt0 to prompt4, in order.
        var answers = new[] { s.Button_zh, s.Button_sh, s.Button_zh, s.Button_ch, s.Button_sh };
        for (int i = 0; i < 5; i++)
        {
            // The lambdas read i while the loop is still waiting on them, so they see the current
            // round.
            Assert.True(Host.RunUntil(() => Host.Sounds.Contains("prompt" + i), 5));
            // 0.25 s is just longer than the 0.2 s prompt clip, so the tap comes after the prompt
            // ends.
            Host.Run(0.25f);
            Host.Tap(answers[i]);
            // A right answer turns on light i within a second.
            Assert.True(Host.RunUntil(() => s.lights[i].activeSelf, 1));
        }
        Assert.True(s.hintPoint.activeSelf);
        Host.Tap(s.ButtonLever);
        // The lever-down image is checked right after the tap, with no time run, so it must show
        // at once.
        Assert.True(s.ButtonLeverDown.activeSelf);
        Reaches("elrivex_Scene442", 4);
        Assert.True(Saved().LevelLock[441]);
    }

    [Fact]
    public void Scene441_ADoubleTapOnTheRightAnswerCountsOnce()
    {
        var s = Lay441();
        Assert.True(Host.RunUntil(() => Host.Sounds.Contains("prompt0"), 5));
        Host.Run(0.25f);
        Host.Tap(s.Button_zh);
        Host.Tap(s.Button_zh);
        // Waiting for the second prompt gives the second tap time to have had any effect.
        Assert.True(Host.RunUntil(() => Host.Sounds.Contains("prompt1"), 2));
        Assert.True(s.lights[0].activeSelf);
        // Only light 0 is on, so the second tap on zh was not taken as an answer to prompt1.
        Assert.False(s.lights[1].activeSelf);
    }

    static elrivex_Scene441 Lay441()
    {
        Host.LoadScene("elrivex_Scene441");
        elrivex_Scene441 s = null;
        Host.Lay(() =>
        {
            Camera();
            s = Manager<elrivex_Scene441>();
            s.ButtonBack = Back(); s.ButtonSkip = Skip();
            s.bg = Disabled("bg").gameObject;
            s.Button_zh = UiButton("zh"); s.Button_ch = UiButton("ch"); s.Button_sh = UiButton("sh");
            // One light per answer, five in all, matching the five prompts below.
            s.lights = Enumerable.Range(0, 5).Select(i => Hidden("light" + i)).ToArray();
            s.alien = Hidden("alien");
            s.alien.AddComponent<Animator>();
            s.ButtonLever = UiButton("lever");
            s.ButtonLeverDown = Hidden("leverDown");
            s.maskError = Disabled("maskError");
            s.hintPoint = Hidden("hintPoint");
            s.zh_ch_shClips = Enumerable.Range(0, 5).Select(i => Clip("prompt" + i, 0.2f)).ToArray();
            Clips(s, 0.2f);
        });
        return s;
    }

    [Fact]
    public void Scene442_DragTheStoneWithTheSaidFinalOntoTheShellSixTimesThenSavesAndGoesTo443_ThenOffersSkip()
    {
        var s = Lay442();
        for (int round = 0; round < 6; round++)
        {
            // Both slots must hold a stone before the shell speaks.
            Assert.True(Host.RunUntil(() => s.letterCreatPos.All(p => p.childCount == 1), 5));
            Host.Run(0.3f); // the shell says the syllable
            // Substring(5) strips "final", leaving "ao" or "ou"; Shell alternates these, so round
            // 0 says ao, round 1 says ou, and so on.
            var said = Host.Sounds.Last(n => n.StartsWith("final")).Substring(5);
            // Single fails if both slots hold the said stone, so exactly one slot must hold the
            // right answer.
            var stone = s.letterCreatPos.Select(p => p.GetChild(0).gameObject).Single(g => g.name.Contains("stone_" + said));
            Host.Drag(stone, s.ShellLetter.transform.position, 0.3f);
            // A destroyed Unity object compares equal to null, so this checks the dropped stone
            // was destroyed.
            Assert.True(stone == null);
            // The other slot is cleared as well before the next round.
            Assert.True(Host.RunUntil(() => s.letterCreatPos.All(p => p.childCount == 0), 4));
        }
        // One "rightaudio" per round, six in all.
        Assert.Equal(6, Host.Sounds.Count(n => n == "rightaudio"));
        // The shell's exit clip brings the dog and the robot in.
        Assert.True(Host.RunUntil(() => s.ShellLetter.GetComponent<Animator>().enabled, 3));
        Host.Run(1);
        // Fires the shell clip's event by hand, as no clip is attached.
        s.ShellLetter.GetComponent<AnimaEvents>().SetDogAndRobot();
        Assert.True(s.dog.gameObject.activeSelf && s.robot.gameObject.activeSelf);
        Reaches("elrivex_Scene443", 3);
        Assert.True(Saved().LevelLock[442]);

        // The next visit offers Skip once the robot has spoken.
        s = Lay442();
        Host.Run(0.3f);
        Assert.True(s.ButtonSkip.GetComponent<Image>().enabled);
        Host.Tap(s.ButtonSkip.gameObject);
        Reaches("elrivex_Scene443", 0.1f);
    }

    static elrivex_Scene442 Lay442()
    {
        Host.LoadScene("elrivex_Scene442");
        elrivex_Scene442 s = null;
        Host.Lay(() =>
        {
            Camera();
            s = Manager<elrivex_Scene442>();
            s.ButtonBack = Back(); s.ButtonSkip = Skip();
            // Dog and robot start inactive; the shell's SetDogAndRobot event is what shows them.
            s.dog = MakeDog(new Vector3(3, -3)); s.dog.gameObject.SetActive(false);
            s.robot = MakeRobot(new Vector3(-3, -3)); s.robot.gameObject.SetActive(false);
            s.ShellLetter = Shell();
            s.ShellLetter.gameObject.AddComponent<AnimaEvents>();
            // Two slots at x = -3 and 3, one per offered stone.
            s.letterCreatPos = new[] { Obj("slot0", null, new Vector3(-3, -2)).transform, Obj("slot1", null, new Vector3(3, -2)).transform };
            var shelf = Shelf();
            // The three stone prefabs sit on the inactive shelf, so only their copies run.
            s.stone_ao = Target("stone_ao", shelf);
            s.stone_ou = Target("stone_ou", shelf);
            s.stone_iu = Target("stone_iu", shelf);
            s.energybar = Add<elrivex_Energybar>("energybar");
            s.energybar.bar = Add<Image>("bar", s.energybar.gameObject);
            s.energybar.Effect = Hidden("effect", s.energybar.gameObject);
            Clips(s, 0.2f);
        });
        return s;
    }

    [Fact]
    public void Scene443_SixKillsOnTheSaidEnemyUnlockTheBonusAndGoToSelect_EachTimeItIsPlayed()
    {
        // A first visit is left in mid-fight; then the lesson is played through twice in the same session.
        Lay443();
        // The static fields of elrivex_Scene443 outlive the scene, so the first visit, left
        // mid-fight, leaves state behind for the next two plays.
        Assert.True(Host.RunUntil(() => elrivex_Scene443.b_wait, 5));
        for (int play = 0; play < 2; play++)
        {
            var s = Lay443();
            var fighter = s.FigherPlayer;
            for (int kill = 0; kill < 6; kill++)
            {
                GameObject target = null;
                // Waits for a hittable enemy whose name equals the static RightName, the syllable
                // being asked for.
                Assert.True(Host.RunUntil(() => (target = Enemies(s).FirstOrDefault(e => e.name == elrivex_Scene443.RightName)) != null, 5));
                // The asked-for name must also have been heard as a sound.
                Assert.Contains(target.name, Host.Sounds);
                // Drags the fighter sideways under the target, keeping its own y, so its shot goes
                // straight up at it.
                Host.Drag(fighter, new Vector3(target.transform.position.x, fighter.transform.position.y), 0.2f);
                // The target must be destroyed within 2 seconds.
                Assert.True(Host.RunUntil(() => target == null, 2));
            }
            Reaches("elrivex_Select", 20);
            var saved = Saved();
            Assert.True(saved.b_elrivexScene444);
            // The lesson's saved scene is reset to its first scene, 411.
            Assert.Equal("elrivex_Scene411", saved.LsceneName['4']);
            // The static enemy list must be empty after each play, or leftovers would carry into
            // the next play.
            Assert.Empty(elrivex_Scene443.enemyfighterList);
        }
    }

    [Fact]
    public void Scene443_ABulletOnAWrongEnemyMakesItDodgeAndFireBackAndIsNotCounted()
    {
        var s = Lay443();
        var fighter = s.FigherPlayer;
        GameObject wrong = null;
        // Waits until the scene is in its waiting state and a hittable enemy other than the
        // asked-for one is present.
        Assert.True(Host.RunUntil(() => elrivex_Scene443.b_wait
            && (wrong = Enemies(s).FirstOrDefault(e => e.name != elrivex_Scene443.RightName)) != null, 5));
        string said = elrivex_Scene443.RightName;
        Host.Drag(fighter, new Vector3(wrong.transform.position.x, fighter.transform.position.y), 0.2f);
        Assert.True(Host.RunUntil(() => Host.Sounds.Contains("elude"), 1));
        // A dodge shows as a rotation of the wrong enemy away from zero.
        Assert.True(Host.RunUntil(() => wrong.transform.eulerAngles != Vector3.zero, 1));
        Assert.Contains("enemyFire", Host.Sounds);
        Assert.True(Host.RunUntil(() => Host.Sounds.Contains("fighterHit"), 1));
        Host.Run(1);
        // The wrong enemy survives, the asked-for name is unchanged, and i_bout stays at 1, so no
        // kill was counted.
        Assert.True(wrong != null);
        Assert.Equal(said, elrivex_Scene443.RightName);
        Assert.True(elrivex_Scene443.b_wait);
        Assert.Equal(1, elrivex_Scene443.i_bout);
        // All three enemies remain hittable.
        Assert.Equal(3, Enemies(s).Count());
        NoErrors();
    }

    // ---- scene layout ----


    /// <summary>Prefabs sit under an inactive holder: they run nothing and are not hit, and their copies are live.</summary>
    static GameObject Shelf() => Hidden("prefabs");

    /// <summary>
    /// Adds an Animator that starts disabled, so it plays nothing until the scene enables it; tests
    /// read the enabled flag as a signal.
    /// </summary>
    static Animator Disabled(string name, GameObject parent = null)
    {
        var a = Add<Animator>(name, parent);
        a.enabled = false;
        return a;
    }

    static Button Btn(string name, GameObject parent = null) => Add<Button>(name, parent);

    /// <summary>
    /// A UI button: an Image plus a Button on one object.
    /// </summary>
    static GameObject UiButton(string name)
    {
        var go = Obj(name);
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        return go;
    }

    /// <summary>
    /// Gives the alien an "alien_armature" child before adding the Alien component.
    /// </summary>
    static Alien MakeAlien(Vector3 position)
    {
        var go = Obj("Alien", null, position);
        Armature("alien_armature", go);
        return go.AddComponent<Alien>();
    }

    /// <summary>
    /// Names the clips name + 0 to name + (n - 1); for example, ClipSet("card", 3) gives card0,
    /// card1 and card2.
    /// </summary>
    static AudioClip[] ClipSet(string name, int n, float seconds = 0.2f) => Enumerable.Range(0, n).Select(i => Clip(name + i, seconds)).ToArray();

    /// <summary>
    /// A letter with a two-point path, from local 0 to one unit right, with GuaidianIndexs {1}, one
    /// pen and its voice clip named "letter" + i.
    /// </summary>
    static ElrivexLetter412 Letter412(int i)
    {
        var go = Obj("letter" + i);
        go.AddComponent<Animator>().enabled = false;
        var letter = go.AddComponent<ElrivexLetter412>();
        letter.CurTexture = Obj("texture", go);
        letter.CurTexture.AddComponent<SpriteRenderer>();
        letter.CurTexture.AddComponent<Animator>().enabled = false;
        letter.CurText = Add<SpriteRenderer>("text", go);
        letter.CurRightLetter = Hidden("right", go);
        letter.orderNum = Hidden("orderNum", go);
        letter.CurPath = new[] { Obj("p0", go).transform, Obj("p1", go, Vector3.right).transform };
        letter.GuaidianIndexs = new[] { 1 };
        letter.Pens = new[] { Pen(go) };
        letter.robotLetterVoice = Clip("letter" + i, 0.2f);
        return letter;
    }

    /// <summary>
    /// Tone i gets four sprites and four 0.1 s clips; for i = 1 these are tone1_0 to tone1_3.
    /// </summary>
    static ElrivexLetterTone412 Tone412(int i)
    {
        var tone = Add<ElrivexLetterTone412>("tone" + i);
        tone.CurTone = Obj("curTone", tone.gameObject);
        tone.CurTone.AddComponent<SpriteRenderer>();
        tone.CurTone.AddComponent<Animator>().enabled = false;
        tone.toneSprites = Sprites("tone", 4);
        tone.toneClips = ClipSet("tone" + i + "_", 4, 0.1f);
        return tone;
    }

    /// <summary>
    /// x = -5 + 5i: for i = 1, the villain is at (0, 1) and patrols from LeftPos (-1, 1) to
    /// RightPos (1, 1).
    /// </summary>
    static Villain MakeVillain(int i, GameObject holder)
    {
        float x = -5 + 5 * i;
        var go = Target("villain" + i, holder, new Vector3(x, 1));
        Armature("villain_armature", go);
        var villain = go.AddComponent<Villain>();
        villain.LeftPos = new Vector2(x - 1, 1);
        villain.RightPos = new Vector2(x + 1, 1);
        villain.JumpDownAudio = Clip("jumpDown");
        return villain;
    }

    /// <summary>
    /// BubbleRenderer is the renderer found on the bubble object itself; the tone renderer is a
    /// child named "tone".
    /// </summary>
    static GameObject Letter423(string name, GameObject shelf)
    {
        var go = Target("letter_" + name, shelf);
        go.AddComponent<AudioSource>();
        var letter = go.AddComponent<ElrivexLetter423>();
        letter.BubbleRenderer = go.GetComponent<SpriteRenderer>();
        letter.ToneRenderer = Add<SpriteRenderer>("tone", go);
        letter.ToneSprites = Sprites("tone", 4);
        letter.LetterToneClips = ClipSet(name, 4);
        return go;
    }

    /// <summary>
    /// Three letters, each with a sprite, picture, text and a card clip, built under the given
    /// view.
    /// </summary>
    static ElrivexLetter431 Letter431(GameObject parent)
    {
        var go = Obj("letter", parent);
        go.AddComponent<Animator>().enabled = false;
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<AudioSource>();
        var letter = go.AddComponent<ElrivexLetter431>();
        letter.CurPicRenderer = Add<SpriteRenderer>("pic", go);
        letter.CurTextRenderer = Add<SpriteRenderer>("text", go);
        letter.CurLetterSprites = Sprites("letter", 3);
        letter.CurPicSprites = Sprites("pic", 3);
        letter.CurTextSprites = Sprites("text", 3);
        letter.Clips = ClipSet("card", 3);
        return letter;
    }

    /// <summary>
    /// A shell at (0, 2) with left and right letter animators that start disabled, six initial and
    /// six final sprites.
    /// </summary>
    static ElrivexShellLetter Shell()
    {
        var go = Obj("shell", null, new Vector3(0, 2));
        go.AddComponent<Animator>().enabled = false;
        go.AddComponent<AudioSource>();
        var shell = go.AddComponent<ElrivexShellLetter>();
        shell.letterAnima_l = Disabled("letter_l", go);
        shell.letter_l = shell.letterAnima_l.gameObject.AddComponent<SpriteRenderer>();
        shell.letterAnima_r = Disabled("letter_r", go);
        shell.letter_r = shell.letterAnima_r.gameObject.AddComponent<SpriteRenderer>();
        shell.letter_lSprites = Sprites("initial", 6);
        shell.letter_rSprites = Sprites("final", 6);
        // The pairs end in ao, ou, ao, ou, ao, ou, as the shell names them.
        shell.Clips1 = ClipSet("initial", 6);
        // i % 2 == 0 selects "finalao" for rounds 0, 2 and 4, and "finalou" for rounds 1, 3 and 5,
        // each 0.1 s long.
        shell.Clips2 = Enumerable.Range(0, 6).Select(i => Clip(i % 2 == 0 ? "finalao" : "finalou", 0.1f)).ToArray();
        return shell;
    }

    static elrivex_Scene443 Lay443()
    {
        Host.LoadScene("elrivex_Scene443");
        elrivex_Scene443 s = null;
        Host.Lay(() =>
        {
            Camera();
            s = Manager<elrivex_Scene443>();
            s.ButtonBack = Back();
            s.dog = MakeDog(new Vector3(3, -4));
            s.robot = MakeRobot(new Vector3(-3, -4));
            s.alien = MakeAlien(new Vector3(0, -4));
            s.bg1 = Add<SpriteRenderer>("bg1").gameObject;
            // bg2 sits 7.1 units above bg1.
            s.bg2 = Add<SpriteRenderer>("bg2", null, new Vector3(0, 7.1f)).gameObject;
            s.bg3 = Hidden("bg3");
            // The player fighter sits at y = -3, with its fire point 1.2 units above it and a
            // "fighterHit" clip.
            var fighter = Target("FighterPlayer", null, new Vector3(0, -3));
            fighter.AddComponent<Animator>().enabled = false;
            var hit = fighter.AddComponent<AudioSource>();
            hit.clip = Clip("fighterHit", 0.2f);
            fighter.AddComponent<elrivex_Fighter>().fightattacked = hit;
            s.FigherPlayer = fighter;
            s.CurfighterAnima = Disabled("fighterAnima", fighter);
            s.fightFirePos = Obj("firePos", fighter, new Vector3(0, 1.2f)).transform;
            s.Ufo = Disabled("Ufo").gameObject;
            s.Ufo.transform.position = new Vector3(0, 5);
            // Three enemy slots at y = 3, with x = -4, 0 and 4.
            s.enemyDestposs = Enumerable.Range(0, 3).Select(i => Obj("slot" + i, null, new Vector3(-4 + 4 * i, 3)).transform).ToArray();
            var shelf = Shelf();
            var enemyBullet = Trigger("enemyBullet", shelf);
            enemyBullet.AddComponent<ElrivexEnemyFightBulletMove>();
            // The three enemies, zha, cha and sha, share one enemy-bullet prefab from the shelf.
            s.enemyfighters = new[] { "zha", "cha", "sha" }.Select(n => Enemy(n, shelf, enemyBullet)).ToArray();
            s.fightBullet = Trigger("fightBullet", shelf);
            // The player bullet prefab's collider starts disabled.
            s.fightBullet.GetComponent<BoxCollider2D>().enabled = false;
            s.fightBullet.AddComponent<LpyfightBulletMove>();
            var tip = Obj("tip");
            // Four hidden arrow children are made before OperationTip is added.
            for (int k = 0; k < 4; k++) Hidden("arrow" + k, tip);
            s.CurOperation = tip.AddComponent<OperationTip>();
            s.puffLoopParticle = Obj("puff");
            // Two stones start above the view at y = 8, each with the rotation and move
            // components.
            s.Stone = Enumerable.Range(0, 2).Select(k =>
            {
                var stone = Obj("stone" + k, null, new Vector3(0, 8));
                stone.AddComponent<elrivexRoationSelf>();
                return stone.AddComponent<ElrivexStoneMove>();
            }).ToArray();
            s.Stars = new[] { Add<Star>("star") };
            s.TraiLoop = Obj("trail");
            Clips(s, 0.2f);
        });
        return s;
    }

    /// <summary>A trigger collider on a body, as the fighters' bullets are.</summary>
    static GameObject Trigger(string name, GameObject parent)
    {
        // The body is needed alongside the trigger collider for the bullets' trigger contacts to
        // register.
        var go = Obj(name, parent);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        go.AddComponent<Rigidbody2D>();
        return go;
    }

    /// <summary>
    /// Each enemy carries one sprite and one voice clip, both named after its syllable, plus fire,
    /// dodge and death clips.
    /// </summary>
    static GameObject Enemy(string syllable, GameObject shelf, GameObject bullet)
    {
        var go = Obj("enemy", shelf);
        // The prefab's collider starts disabled; Enemies treats an enabled collider as meaning
        // hittable.
        go.AddComponent<BoxCollider2D>().enabled = false;
        go.AddComponent<Animator>();
        var enemy = go.AddComponent<ElrivexEnemyFighter>();
        enemy.CurAudioSource = go.AddComponent<AudioSource>();
        enemy.letter_r = Add<SpriteRenderer>("letter", go);
        enemy.letter_rSprites = new[] { Sprite(syllable) };
        enemy.CurVoices = new[] { Clip(syllable, 0.2f) };
        enemy.Bullet = bullet;
        enemy.creatPos1 = Obj("gun1", go, new Vector3(-0.3f, -1)).transform;
        enemy.creatPos2 = Obj("gun2", go, new Vector3(0.3f, -1)).transform;
        enemy.bombpaticle = Add<ParticleSystem>("bomb", go);
        enemy.fireAudio = Clip("enemyFire", 0.2f);
        enemy.eludebulletaudio = Clip("elude", 0.2f);
        enemy.dieaudio = Clip("die", 0.2f);
        return go;
    }

    /// <summary>The enemies in their slots that can be hit.</summary>
    static System.Collections.Generic.IEnumerable<GameObject> Enemies(elrivex_Scene443 s) =>
        s.enemyDestposs.Where(p => p.childCount == 1).Select(p => p.GetChild(0).gameObject)
                       .Where(e => e.GetComponent<BoxCollider2D>().enabled).ToList();
}
