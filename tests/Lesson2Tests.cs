/*
 * Plays each scene of lesson two through the hosted game loop. A Lay method builds the objects
 * that a scene's manager reads, and the test drives taps, drags, joystick tilts and traced paths,
 * then checks the next scene and the saved level locks. Claw222 and Gun242 also play their scene
 * part of the way, so several tests can start from the claw stage of 222 or the stone stage of
 * 242. From there they check cases such as a wrong answer, a missed grab or a repeated drop. Sound
 * names in Host.Sounds are the main signal: Hear and HearOneOf wait for a name played after the
 * call, and TapBubble builds on them.
 */
using System.Collections.Generic;
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Lesson 2, scene by scene (211 212 221 222 231 241 242 243): each scene laid out as its script
/// expects, played through to the next scene.
/// </summary>
public class Lesson2Tests : LessonTest
{
    // ---- Scene 211: intro, tap the robot ----

    [Fact]
    public void Scene211_AfterTheIntroTappingTheRobotLoads212()
    {
        Host.LoadScene("elrivex_Scene211");
        GameObject hint = null;
        Host.Lay(() =>
        {
            Camera();
            var s = Add<elrivex_Scene211>("Manager");
            // The robot is made tappable because it is tapped at the end, by the name "Robot".
            s.robot = MakeRobot(new Vector3(-3, -2, 0), tappable: true);
            s.dog = MakeDog(new Vector3(3, -2, 0));
            // hint is kept in a local so the RunUntil condition can read it after Lay.
            s.hintpoint = hint = Hidden("hintpoint");
            s.buttonSkip = Skip();
            s.robotVoice = new[] { Clip("RobotVoice1"), Clip("RobotVoice2") };
            Clips(s);
        });
        Assert.True(Host.RunUntil(() => hint.activeSelf, 10));
        // Assert.Equal on the whole list checks the exact order and count of sounds before the
        // hint, not just that they played.
        Assert.Equal(new[] { "RobotVoice1", "dogVoice", "RobotVoice2" }, Host.Sounds);
        Host.Tap("Robot");
        Reaches("elrivex_Scene212", 2);
    }

    // ---- Scene 212: i u ü, traced by pens, tone cards, microphone, Next ----

    [Fact]
    public void Scene212_LettersTonesAndRecordingThenNextSavesLevelAndLoads221()
    {
        Host.LoadScene("elrivex_Scene212");
        elrivex_Scene212 s = null;
        Host.Lay(() =>
        {
            Camera();
            s = Add<elrivex_Scene212>("Manager");
            s.Letter_i_u_yu = Enumerable.Range(0, 3).Select(Letter212).ToArray();
            // Twelve tone cards, each with its own clip "tone0" to "tone11"; the test later
            // listens for "tone11", the last one.
            s.LetterTone_i_u_yu = Enumerable.Range(0, 12).Select(Tone212).ToArray();
            s.nextButton = Hidden("Next"); s.nextButton.AddComponent<Button>();
            s.replayButton = Hidden("Replay"); s.replayButton.AddComponent<Button>();
            // Only i gets four tone clips; u and ü get one each.
            s.tone_i = Enumerable.Range(1, 4).Select(t => Clip("i" + t)).ToArray();
            s.tone_u = new[] { Clip("u1") };
            s.tone_yu = new[] { Clip("yu1") };
            s.microphone = Mic();
            s.ButtonBack = Back();
            s.ButtonSkip = Skip();
            Clips(s);
        });
        // Each letter is drawn by its pens while the robot says it.
        Assert.True(Host.RunUntil(() => s.Letter_i_u_yu[0].orderNum.activeSelf, 5));
        Host.Run(0.6f);
        // A point count above zero on pen index 1 is the sign checked that tracing is under way.
        Assert.True(s.Letter_i_u_yu[0].pens[1].GetPositionCount() > 0);
        // The full sequence of letters, tones and recordings is long, so it gets up to 200
        // seconds.
        Assert.True(Host.RunUntil(() => s.nextButton.activeSelf, 200));
        // The microphone came up to record the child after each letter and tone, and went away.
        Assert.Equal("Microphone", s.microphone.GetComponent<AudioSource>().clip.name);
        Assert.False(s.microphone.gameObject.activeSelf);
        // The list samples sounds from each stage, from the letters through to the last tone card.
        foreach (var heard in new[] { "i1", "u1", "yu1", "RobotVoice9", "i4", "tone11" })
            Assert.Contains(heard, Host.Sounds);
        Host.Tap(s.nextButton);
        Reaches("elrivex_Scene221", 2);
        // The unlock is checked both in memory and in the saved data.
        Assert.True(elrivexGameManager.getInstance().PermanentData.LevelLock[212]);
        Assert.True(Saved().LevelLock[212]);
    }

    // ---- Scene 221: tap the bubble whose letter is played; the ladder climbs ----

    [Fact]
    public void Scene221_ThreeRightBubblesRaiseTheLadderAndLoad222()
    {
        Host.LoadScene("elrivex_Scene221");
        elrivex_Scene221 s = null;
        Host.Lay(() => s = Lay221());
        // step is compared with the ladder state cast to int, so ladder1 is taken as 1 and each
        // right bubble raises it by one.
        for (int step = 1; step <= 3; step++)
        {
            TapBubble(s, right: true);
            Assert.True(Host.RunUntil(() => (int)s.Ladder.cur_st == step, 5));
        }
        // The robot and dog walk off through their clips, whose events call AnimaEvents.
        Assert.True(Host.RunUntil(() => s.robot.GetComponent<Animator>().enabled, 2));
        // The robot's first child holds the armature, whose last played state is read.
        var robotClip = s.robot.transform.GetChild(0).GetComponent<UnityArmatureComponent>().animation;
        // The event handlers are called directly, as the clips would call them: argument 0 gives
        // state "10" and argument 1 gives "02".
        s.robot.GetComponent<AnimaEvents>().RobotplayAnima(0);
        Assert.Equal("10", robotClip.lastAnimationState.name);
        s.robot.GetComponent<AnimaEvents>().RobotplayAnima(1);
        Assert.Equal("02", robotClip.lastAnimationState.name);
        s.dog.GetComponent<AnimaEvents>().DogPlayAnima();
        Assert.Equal("stand1", s.dog.DogArmature_b.animation.lastAnimationState.name);
        Reaches("elrivex_Scene222", 2);
        Assert.True(Saved().LevelLock[221]);
    }

    [Fact]
    public void Scene221_AWrongBubbleDropsTheLadder()
    {
        Host.LoadScene("elrivex_Scene221");
        elrivex_Scene221 s = null;
        Host.Lay(() => s = Lay221());
        TapBubble(s, right: true);
        Assert.True(Host.RunUntil(() => s.Ladder.cur_st == elrivexLadder.st.ladder1, 5));
        TapBubble(s, right: false);
        Assert.Contains("erroraudio", Host.Sounds);
        // A wrong bubble plays erroraudio and drops the ladder to NULL. The top piece returns to
        // local y -1, the height Lay221 laid it at.
        Assert.True(Host.RunUntil(() => s.Ladder.cur_st == elrivexLadder.st.NULL, 5));
        Assert.Equal(-1f, s.Ladder.Ladders[2].transform.localPosition.y, 3);
        Assert.Equal("elrivex_Scene221", Scene);
        // The scene does not change and level 221 is not unlocked in memory.
        Assert.False(elrivexGameManager.getInstance().PermanentData.LevelLock[221]);
        NoErrors();
    }

    // ---- Scene 222: trace i u ü, then steer the claw to three stones, tap the robot ----

    [Fact]
    public void Scene222_TracingThenTheClawDeliversThreeStonesThenTheRobotLoads231()
    {
        var s = Claw222();
        var claw = s.ZhuaClip.transform;
        var stones = s.ZhuaClip.stonePos.ToList();
        // Stones sit at x 1.5, -0.5 and -2.5, and the claw starts at x 2.9, so they are taken
        // right to left, each reached by tilting left.
        foreach (var stone in stones.OrderByDescending(t => t.position.x))
        {
            // Tilt the stick left until the claw is over the stone, then press the button.
            Tilt(s.Joystack, -1);
            // The tilt holds until the claw is at or past the stone's x, then the finger is lifted
            // and the grab button pressed.
            Assert.True(Host.RunUntil(() => claw.position.x <= stone.position.x, 10));
            Host.Release();
            Host.Tap("ViewButton");
            // A delivered stone is reparented to the dog; the short run after it lets the claw
            // settle before the next tilt.
            Assert.True(Host.RunUntil(() => stone.parent == s.dog.transform, 15));
            Host.Run(0.6f);
        }
        Assert.Contains("DogVoice13", Host.Sounds);
        // The robot's closing voice must play before the robot can be tapped.
        Assert.True(Host.RunUntil(() => Host.Sounds.Contains("RobotVoice17"), 10));
        Host.Run(0.6f);
        Host.Tap("Robot");
        Reaches("elrivex_Scene231", 1);
        Assert.True(Saved().LevelLock[222]);
    }

    [Fact]
    public void Scene222_AfterAMissTheClawGrabsTheFirstStoneItIsOver()
    {
        var s = Claw222();
        var claw = s.ZhuaClip.transform;
        var first = s.ZhuaClip.stonePos[0];
        // Far left, past the last stone: the claw comes up empty and goes back to the right.
        Tilt(s.Joystack, -1);
        // x -3.1 lies 0.6 left of the leftmost stone at -2.5, so the grab comes up empty.
        Assert.True(Host.RunUntil(() => claw.position.x <= -3.1f, 10));
        Host.Release();
        Host.Tap("ViewButton");
        // After the miss the claw travels back to max_fx; the next tilt starts from there.
        Assert.True(Host.RunUntil(() => claw.position.x >= s.ZhuaClip.max_fx, 15));
        Host.Run(0.1f);
        Tilt(s.Joystack, -1);
        // stonePos[0] is the rightmost stone at x 1.5, the first one the claw passes on its way
        // left.
        Assert.True(Host.RunUntil(() => claw.position.x <= first.position.x, 10));
        Host.Release();
        Host.Tap("ViewButton");
        Assert.True(Host.RunUntil(() => first.parent == s.dog.transform, 15));
    }

    [Fact]
    public void Scene222_TheStickTurnedFromLeftToUpRightTurnsTheClawRight()
    {
        var s = Claw222();
        var claw = s.ZhuaClip.transform;
        Tilt(s.Joystack, -1);
        Host.Run(0.5f);
        float x = claw.position.x;
        // Tilt leaves the finger down, so moving the pointer to up-right of the stick turns it
        // without a new press.
        Host.PointAt(s.Joystack.transform.position + new Vector3(2, 2, 0));
        Host.Run(0.5f);
        Assert.True(claw.position.x > x);
    }

    // ---- Scene 231: d t n l repeat-after-me, Next, the letter pairs, Next ----

    [Fact]
    public void Scene231_FourLettersThenPairsThenNextSavesLevelAndLoads241()
    {
        Host.LoadScene("elrivex_Scene231");
        elrivex_Scene231 s = null;
        Host.Lay(() => s = Lay231());
        // letters[0] is "d", the first of the four laid letters.
        Assert.True(Host.RunUntil(() => s.letters[0].activeSelf, 1));
        Host.Tap("d");
        Assert.True(s.letters[0].GetComponent<Animator>().enabled);
        Assert.True(Host.RunUntil(() => s.NextAndReplay.activeSelf, 40));
        // "D_l" is the last of the Dtone clips, so all four letters have been through.
        Assert.Contains("D_l", Host.Sounds);
        Host.Tap(s.nextButton.gameObject);
        Assert.True(Host.RunUntil(() => s.NextAndReplay.activeSelf, 40));
        // "pair8_1" is the second clip of the last pair, laid at index 8.
        Assert.Contains("pair8_1", Host.Sounds);
        Host.Tap(s.nextButton.gameObject);
        Reaches("elrivex_Scene241", 1);
        Assert.True(Saved().LevelLock[231]);
    }

    // ---- Scene 241: tap the enemy robot whose letter is played ----

    [Fact]
    public void Scene241_TappingTheRobotOfEachPlayedLetterLoads242()
    {
        Host.LoadScene("elrivex_Scene241");
        elrivex_Scene241 s = null;
        Host.Lay(() => s = Lay241());
        // Letters are expected in d, t, n, l order, while the robots stand in n, d, l, t order, so
        // each answer taps a robot at a different slot from the one its letter has in the list.
        foreach (var letter in new[] { "d", "t", "n", "l" })
        {
            Assert.True(Hear(letter, 15));
            Host.Tap(s.EnemyRobot.First(r => r.IsrightName == letter).gameObject);
        }
        Reaches("elrivex_Scene242", 10);
        // Exactly four right sounds, one per letter.
        Assert.Equal(4, Host.Sounds.Count(n => n == "rightAudio"));
        Assert.True(Saved().LevelLock[241]);
    }

    [Fact]
    public void Scene241_AWrongRobotTappedWhileThePromptStillPlaysIsFollowedByThePromptAgain()
    {
        Host.LoadScene("elrivex_Scene241");
        elrivex_Scene241 s = null;
        Host.Lay(() => { s = Lay241(); s.DogVoice29 = Clip("DogVoice29", 4); });
        Assert.True(Hear("DogVoice29", 20));
        // "n" is a wrong answer while DogVoice29 is the prompt. Hear counts only sounds after its
        // call, so the next line needs a fresh play of the prompt.
        Host.Tap(s.EnemyRobot.First(r => r.IsrightName == "n").gameObject);
        Assert.True(Hear("DogVoice29", 15));
    }

    // ---- Scene 242: drag the gun parts into place, then the stones whose letter is shown ----

    [Fact]
    public void Scene242_GunPartsThenFiveStonesThenNextLoads243()
    {
        var s = Gun242();
        // Gun242 drags each part onto the slot of the same name, so every part ends up with that
        // slot as its parent.
        Assert.All(s.gunComponent, p => Assert.Equal(p.name, p.transform.parent.name));
        for (int k = 0; k < 5; k++)
        {
            Assert.True(Hear("GunPyVoice" + k, 20));
            Assert.True(Host.RunUntil(() => s.ShowLetter.color.a >= 1, 2));
            Host.Frame();
            // The stone is picked by the shown sprite's name. With the laid order i, u, i, i, u,
            // round 0 drags stone_i and round 1 drags stone_u.
            Host.Drag(GameObject.Find("stone_" + s.ShowLetter.sprite.name), s.Gun.position, 0.2f);
        }
        Assert.True(Host.RunUntil(() => s.NextButton.gameObject.activeSelf, 20));
        // The bar is checked for at least 0.98 rather than exactly 1.
        Assert.True(s.Energybar.bar.fillAmount >= 0.98f);
        Assert.True(Saved().LevelLock[242]);
        Host.Tap(s.NextButton.gameObject);
        Reaches("elrivex_Scene243", 1);
    }

    [Fact]
    public void Scene242_TheRightStoneTappedAgainWhileItIsCountedSkipsNoPrompt()
    {
        var s = Gun242();
        Assert.True(Hear("GunPyVoice0", 20));
        DropStone(s, "i");
        // A second tap on the stone that was just counted must not move the rounds on by one more.
        Host.Tap(GameObject.Find("stone_i"));
        Assert.True(Hear("GunPyVoice1", 20));
        Host.Run(3);
        // Three more seconds with no third prompt shows the extra tap did not count.
        Assert.DoesNotContain("GunPyVoice2", Host.Sounds);
    }

    [Fact]
    public void Scene242_AStoneDroppedWhileTheLetterFadesInLetsTheNextDropCount()
    {
        var s = Gun242();
        Assert.True(Hear("GunPyVoice0", 20));
        DropStone(s, "i");
        Assert.True(Hear("GunPyVoice1", 20));
        // stone_u is the right stone for round 1 but is dropped before the letter has faded in.
        // The drop after it, once the letter shows, is expected to count.
        Host.Drag(GameObject.Find("stone_u"), s.Gun.position, 0.2f);
        DropStone(s, "u");
        Assert.True(Hear("GunPyVoice2", 20));
    }

    // ---- Scene 243: tap the bubble whose syllable is said, five times; drag the missile ----

    [Fact]
    public void Scene243_FiveRightBubblesThenTheMissileEndsTheLessonAtSelect()
    {
        Host.LoadScene("elrivex_Scene243");
        elrivex_Scene243 s = null;
        Host.Lay(() => s = Lay243());
        // Marks lesson two as resumed at 243; the end checks that it is reset to 211.
        elrivexGameManager.getInstance().PermanentData.LsceneName['2'] = "elrivex_Scene243";
        // All twenty tone clip names, "di1" to "du4", are the answers the test listens for.
        var syllables = s.pinyinPrefabs.SelectMany(p => p.GetComponent<elrivexPyBubble>().toneAudios.Select(a => a.name)).ToArray();
        for (int k = 0; k < 5; k++)
        {
            string said = HearOneOf(syllables, 20);
            Host.Run(1.1f);
            // Tapped by name, so the spawned bubble must be named with its tone, e.g. "nu2".
            Host.Tap(said);
        }
        var missile = s.missile.GetComponent<BoxCollider2D>();
        Assert.True(Host.RunUntil(() => missile.enabled, 20));
        Host.Drag(s.missile, s.missile.transform.position + Vector3.up * 2, 0.3f);
        Reaches("elrivex_Select", 2);
        // The lesson's resume point goes back to its first scene.
        Assert.Equal("elrivex_Scene211", Saved().LsceneName['2']);
    }

    // ---- Layouts ----

    static elrivex_Scene221 Lay221()
    {
        Camera();
        var s = Add<elrivex_Scene221>("Manager");
        s.ButtonBack = Back();
        s.ButtonSkip = Skip();
        s.dog = MakeDog(new Vector3(-6, -3, 0));
        s.robot = MakeRobot(new Vector3(-7, -3, 0));
        s.dog.gameObject.AddComponent<AnimaEvents>();
        s.robot.gameObject.AddComponent<AnimaEvents>();
        s.Ladder = Add<elrivexLadder>("Ladder");
        s.Ladder.gameObject.AddComponent<AudioSource>();
        // Three ladder pieces, each at local (-0.1, -1) under the ladder.
        s.Ladder.Ladders = Enumerable.Range(0, 3).Select(k => Obj("ladder" + k, s.Ladder.gameObject, new Vector3(-0.1f, -1, 0))).ToArray();
        s.Ladder.gameObject.SetActive(false);
        var names = new[] { "i", "u", "yu" };
        // Each bubble's first child is named by its letter; TapBubble reads that child's name.
        s.Letters = names.Select((n, k) =>
        {
            var bubble = Target("bubble" + k, null, new Vector3(-3 + 3 * k, 2, 0));
            Obj(n, bubble);
            return bubble.AddComponent<lpybubbleLetter_i_u_yu>();
        }).ToArray();
        // Clip names "i", "u" and "yu" are the ones HearOneOf waits for in TapBubble.
        s.lettersClip = names.Select(n => Clip(n)).ToArray();
        Clips(s);
        return s;
    }

    static elrivex_Scene222 Lay222()
    {
        Camera();
        var s = Add<elrivex_Scene222>("Manager");
        s.ButtonBack = Back();
        s.ButtonSkip = Skip();
        s.dog = MakeDog(new Vector3(-5, 3, 0));
        s.robot = MakeRobot(new Vector3(-6, 3, 0), tappable: true);
        // The dog jumps to (3.5, -3.2) and the robot to (-1.6, -2.8) once their jumps are enabled.
        Jump(s.dog.gameObject, new Vector2(3.5f, -3.2f));
        Jump(s.robot.gameObject, new Vector2(-1.6f, -2.8f));
        s.hintpoint = Hidden("hintpoint");
        s.DragRote = Hidden("DragRote");
        var view2 = s.view2 = Obj("View2");
        // View1 is tapped first by Claw222, then Screenletter.
        s.viewAnimator1 = Target("View1", view2, new Vector3(0, 2, 0)).AddComponent<Animator>();
        s.viewAnimator1.enabled = false;
        Target("Screenletter", view2, new Vector3(0, -0.8f, 0));
        Target("ViewButton", view2, new Vector3(2.66f, -1.5f, 0));
        var joystick = Target("Joystack", view2, new Vector3(5, -3, 0));
        joystick.AddComponent<AudioSource>();
        // The stick's collider starts disabled.
        joystick.GetComponent<BoxCollider2D>().enabled = false;
        s.Joystack = joystick.AddComponent<elrivex_Joystack>();

        // The claw starts at x 2.9, right of all three stones.
        var claw = s.ZhuaClip = Add<elrivexZhuaClip>("ZhuaClip", view2, new Vector3(2.9f, -0.2f, 0));
        claw.gameObject.AddComponent<AudioSource>();
        claw.manager = s;
        var clip0 = Obj("clip0", claw.gameObject);
        claw.clip0 = clip0.transform;
        clip0.AddComponent<Animator>();
        clip0.AddComponent<AudioSource>();
        Obj("hookLeft", clip0); Obj("hookRight", clip0);
        claw.stonePos = Enumerable.Range(1, 3).Select(k =>
        {
            // For k = 1 to 3 the stones sit at x 1.5, -0.5 and -2.5, at y -1.6.
            var stone = Obj("stone" + k, view2, new Vector3(3.5f - 2 * k, -1.6f, 0));
            stone.AddComponent<SpriteRenderer>();
            // The rotation script on each stone starts disabled.
            stone.AddComponent<elrivexRoationSelf>().enabled = false;
            return stone.transform;
        }).ToList();
        Clips(claw);

        var view3 = s.view3 = Obj("View3");
        s.letters = new[] { "i", "u", "yu" }.Select(n =>
        {
            var l = Add<elrivexScene222Letter>("Letter_" + n, view3);
            l.CurAnimator = l.gameObject.AddComponent<Animator>();
            l.orderNum = Hidden("orderNum", l.gameObject);
            l.CurLetterSprRender = new[] { Add<SpriteRenderer>("letter", l.gameObject) };
            l.CurLetterSpr_y = new[] { Sprite(n + "_yellow") };
            l.robotLetterVoice = Clip("robot_" + n);
            l.Effect_logo = Clip("Effect_logo");
            return l;
        }).ToArray();
        // Four pens with no parent, shared by the three letters.
        s.Pens = Enumerable.Range(0, 4).Select(k => Pen(null)).ToArray();
        // At 0.5 apart from x -5, the paths end at x -0.5 (10 points for i), 3.5 (18 for u) and 5
        // (21 for ü).
        s.path_i = Path(view3, 10, 0.5f);
        s.path_u = Path(view3, 18, 0.5f);
        s.path_yu = Path(view3, 21, 0.5f);
        view3.SetActive(false);
        Clips(s);
        return s;
    }

    /// <summary>
    /// Scene 222 played up to the claw: the screen opened and i u ü traced, with no pen left
    /// showing once a letter is done.
    /// </summary>
    static elrivex_Scene222 Claw222()
    {
        Host.LoadScene("elrivex_Scene222");
        elrivex_Scene222 s = null;
        Host.Lay(() => s = Lay222());
        // The first hint leads to tapping View1, the second to tapping Screenletter.
        Assert.True(Host.RunUntil(() => s.hintpoint.activeSelf, 10));
        Host.Tap("View1");
        Assert.True(Host.RunUntil(() => s.hintpoint.activeSelf, 10));
        Host.Tap("Screenletter");
        var paths = new[] { s.path_i, s.path_u, s.path_yu };
        for (int k = 0; k < 3; k++)
        {
            Assert.True(Host.RunUntil(() => s.letters[k].orderNum.activeSelf, 5));
            Trace(paths[k]);
            // Once its path is traced, a letter's order marker must hide within a second, with
            // every pen texture hidden too.
            Assert.True(Host.RunUntil(() => !s.letters[k].orderNum.activeSelf, 1));
            Assert.All(s.Pens, p => Assert.False(p.penTexture.activeSelf));
        }
        // DragRote showing marks the point where the claw stage begins.
        Assert.True(Host.RunUntil(() => s.DragRote.activeSelf, 10));
        return s;
    }

    static elrivex_Scene231 Lay231()
    {
        Camera();
        var s = Add<elrivex_Scene231>("Manager");
        s.buttonBack = Back();
        s.ButtonSkip = Skip();
        s.NextAndReplay = Obj("NextAndReplay");
        s.nextButton = Add<Button>("Next", s.NextAndReplay);
        s.replayButton = Add<Button>("Replay", s.NextAndReplay);
        s.NextAndReplay.SetActive(false);
        var names = new[] { "d", "t", "n", "l" };
        // Nine slots: 0 to 3 hold the letters, 4 holds the dtnl group, and 5 to 8 hold the pairs.
        s.letters = new GameObject[9];
        for (int k = 0; k < 4; k++)
        {
            s.letters[k] = Target(names[k], null, new Vector3(-4.5f + 3 * k, 0, 0));
            s.letters[k].AddComponent<Animator>().enabled = false;
            s.letters[k].SetActive(false);
        }
        s.letters[4] = Hidden("dtnl");
        for (int k = 5; k < 9; k++) s.letters[k] = Pair231(s, "pair" + k);
        s.m_microphone = Mic();
        s.Rtone = names.Select(n => Clip("R_" + n)).ToArray();
        s.Dtone = names.Select(n => Clip("D_" + n)).ToArray();
        Clips(s);
        return s;
    }

    static GameObject Pair231(elrivex_Scene231 s, string name)
    {
        var go = Obj(name);
        var p = go.AddComponent<elrivexScene231_dtnl>();
        p.manager = s;
        p.Armature = Hidden("la", go);
        p.Armature.AddComponent<UnityArmatureComponent>();
        // The pair's destination is 4 units right of it, and its ball sits at the lower left.
        p.destpos = Obj("destpos", go, new Vector3(4, 0, 0)).transform;
        p.ball_i = Target("ball", go, new Vector3(-4, -2, 0));
        p.ballpos_i = Obj("ballpos", go, new Vector3(-3, -2, 0)).transform;
        p.Curtone_i = Add<SpriteRenderer>("tone_i", go).gameObject;
        p.Curtone_u = Add<SpriteRenderer>("tone_u", go).gameObject;
        p.point_i = new[] { Obj("point_i", go) };
        p.point_u = new[] { Obj("point_u", go) };
        // Two letter objects at x -1 and 1, each able to move on a parabola.
        p.letters = new[] { -1f, 1f }.Select(x => Obj("letter", go, new Vector3(x, 0, 0))).ToArray();
        foreach (var l in p.letters) l.AddComponent<elrivex_IParabolicTo>();
        // Clips are named after the pair, e.g. "pair8_0" and "pair8_1".
        p.audioClips = new[] { Clip(name + "_0"), Clip(name + "_1") };
        Clips(p);
        go.SetActive(false);
        return go;
    }

    static elrivex_Scene241 Lay241()
    {
        Camera();
        var s = Add<elrivex_Scene241>("Manager");
        s.buttonBack = Back();
        s.ButtonSkip = Skip();
        s.robot = MakeRobot(new Vector3(-6, -2, 0));
        s.dog = MakeDog(new Vector3(-6, -3, 0));
        s.dogRunPath = new[] { Obj("run0", null, new Vector3(-4, -3, 0)).transform, Obj("run1", null, new Vector3(-3, -3.5f, 0)).transform };
        s.audioClipList = new List<AudioClip> { Clip("d"), Clip("t"), Clip("n"), Clip("l") };
        var shell = Hidden("shell");
        shell.AddComponent<SpriteRenderer>();
        // Robots stand in this order from left to right, 2.5 apart from x -3.
        var answers = new[] { "n", "d", "l", "t" };
        s.EnemyRobot = answers.Select((letter, k) =>
        {
            var slot = Obj("slot" + k, null, new Vector3(-3 + 2.5f * k, 1.5f, 0));
            slot.AddComponent<elrivex_IParabolicTo>();
            // Each enemy sits 5 units above its slot.
            var enemy = Target("EnemyRobot" + k, slot, new Vector3(0, 5, 0)).AddComponent<elrivexEnemyRobot>();
            enemy.manager = s;
            enemy.Armature = Armature("armature", enemy.gameObject);
            enemy.gunCreatpos = enemy.transform;
            enemy.CurClickName = "click"; enemy.CurStandName = "stand"; enemy.CurAnimaName = "laugh";
            enemy.IsrightName = letter;
            // The hidden shell is what each enemy is given as its gun prefab.
            enemy.CurGunprefab = shell;
            return enemy;
        }).ToArray();
        Clips(s);
        return s;
    }

    static elrivex_Scene242 Lay242()
    {
        Camera();
        var s = Add<elrivex_Scene242>("Manager");
        s.buttonBack = Back();
        s.ButtonSkip = Skip();
        var voice = Obj("ButtonVoice");
        voice.AddComponent<Button>();
        voice.AddComponent<Image>().enabled = false;
        s.ButtonVoice = voice.AddComponent<ElrivexButtonVoice>();
        s.Gun = Obj("Gun", null, new Vector3(0, 2, 0)).transform;
        Obj("gunOutline", s.Gun.gameObject);
        var parts = new[] { "gun_barrel", "gun_body", "gun_wheel", "gun_base" };
        // Slots are spread one unit apart, from x -1.5 to 1.5 relative to the gun.
        s.gunComponentPos = parts.Select((n, k) => Obj(n, s.Gun.gameObject, new Vector3(-1.5f + k, 0, 0)).transform).ToArray();
        // Each part starts in its own tray and keeps the name of the slot it belongs in.
        s.gunComponent = parts.Select((n, k) => Target(n, Obj("tray" + k, null, new Vector3(-4.5f + 3 * k, -1, 0)), new Vector3(0, -3, 0))).ToArray();
        s.stones = new[] { "i", "u" }.Select((v, k) => Target("stone_" + v, Obj("stonePlace" + k, null, new Vector3(-3 + 6 * k, -3.5f, 0)), new Vector3(0, -3, 0))).ToArray();
        s.ShowLetter = Add<SpriteRenderer>("ShowLetter");
        // Answers for the five rounds, in order: i, u, i, i, u.
        s.ShowLetterSprite = new[] { "i", "u", "i", "i", "u" }.Select(v => Sprite(v)).ToArray();
        s.GunPyVoice = Enumerable.Range(0, 5).Select(k => Clip("GunPyVoice" + k)).ToArray();
        // Ten right-letter renderers start fully transparent.
        s.ShowRightLetter = Enumerable.Range(0, 10).Select(k => Add<SpriteRenderer>("rightLetter" + k)).ToArray();
        foreach (var r in s.ShowRightLetter) r.color = new Color(1, 1, 1, 0);
        s.Energybar = Add<elrivex_Energybar>("Energybar");
        s.Energybar.bar = Add<Image>("bar", s.Energybar.gameObject);
        s.Energybar.bar.fillAmount = 0;
        s.Energybar.Effect = Hidden("Effect", s.Energybar.gameObject);
        s.Energybar.gameObject.SetActive(false);
        s.NextButton = Add<Button>("Next");
        s.NextButton.gameObject.SetActive(false);
        Clips(s);
        return s;
    }

    /// <summary>Scene 242 with its gun built by dragging the four parts into place.</summary>
    static elrivex_Scene242 Gun242()
    {
        Host.LoadScene("elrivex_Scene242");
        elrivex_Scene242 s = null;
        Host.Lay(() => s = Lay242());
        // One second of running before the parts are dragged.
        Host.Run(1f);
        foreach (var part in s.gunComponent)
            Host.Drag(part, s.gunComponentPos.First(p => p.name == part.name).position, 0.2f);
        return s;
    }

    /// <summary>Once the letter shows, drags the stone of the given vowel onto the gun.</summary>
    static void DropStone(elrivex_Scene242 s, string vowel)
    {
        Assert.True(Host.RunUntil(() => s.ShowLetter.color.a >= 1, 2));
        // One more frame after the letter is fully shown, before the drag.
        Host.Frame();
        Host.Drag(GameObject.Find("stone_" + vowel), s.Gun.position, 0.2f);
    }

    static elrivex_Scene243 Lay243()
    {
        Camera();
        var s = Add<elrivex_Scene243>("Manager");
        s.ButtonBack = Back();
        s.robot = MakeRobot(new Vector3(-5, -3, 0));
        s.dog = MakeDog(new Vector3(-3, -3, 0));
        s.robot.gameObject.SetActive(false);
        s.dog.gameObject.SetActive(false);
        s.hintdrag = Add<OperationTip>("hintdrag");
        for (int k = 1; k <= 4; k++) Hidden("arrowTone" + k, s.hintdrag.gameObject);
        s.pinyinCreatPos = Enumerable.Range(0, 5).Select(k => Obj("pos" + k, null, new Vector3(-4 + 2 * k, 1.5f, 0)).transform).ToArray();
        // Prefabs stand off screen, as assets the pool copies.
        s.pinyinPrefabs = new[] { "di", "ti", "nu", "lu", "du" }.Select((n, k) =>
        {
            // Prefabs start at x 100 and run to 108, far from the spawn points between x -4 and 4.
            var prefab = Target(n, null, new Vector3(100 + 2 * k, 0, 0));
            var bubble = prefab.AddComponent<elrivexPyBubble>();
            bubble.tone = Add<SpriteRenderer>("tone", prefab);
            bubble.toneSprites = Enumerable.Range(1, 4).Select(t => Sprite("tone" + t)).ToArray();
            // Clip names such as "di1" and "du4" are both what the test hears and what it taps.
            bubble.toneAudios = Enumerable.Range(1, 4).Select(t => Clip(n + t)).ToArray();
            return prefab;
        }).ToArray();
        s.Gun = Obj("Gun", null, new Vector3(0, -3, 0));
        Add<SpriteRenderer>("barrel", s.Gun);
        s.missile = Target("missile", null, new Vector3(4, 0.5f, 0));
        // The missile's collider stays off until the end of the rounds.
        s.missile.GetComponent<BoxCollider2D>().enabled = false;
        s.missile.AddComponent<Animator>().enabled = false;
        s.missile.AddComponent<elrivex_IParabolicTo>();
        s.LaserBullet = Add<elrivexLaserBullet>("LaserBullet", s.Gun);
        s.LaserBullet.gameObject.AddComponent<Animator>().enabled = false;
        s.LaserBullet.gameObject.AddComponent<AudioSource>();
        s.missileParticle = Add<ParticleSystem>("missileParticle");
        s.Mask = Add<SpriteRenderer>("Mask");
        Clips(s);
        return s;
    }

    // ---- Pieces the scenes share ----

    static void Jump(GameObject go, Vector2 to)
    {
        var jump = go.AddComponent<elrivex_IParabolicTo>();
        jump.m_TargetPosition = to;
        jump.m_PlayOnStart = true;
        // The mover is left disabled, with m_PlayOnStart set for when it is enabled.
        jump.enabled = false;
    }

    /// <summary>Points on a line at y = 1, left to right.</summary>
    static Transform[] Path(GameObject parent, int count, float step) =>
        Enumerable.Range(0, count).Select(k => Obj("point" + k, parent, new Vector3(-5 + step * k, 1, 0)).transform).ToArray();

    static GameObject Sprited(string name, GameObject parent, bool withChild = false)
    {
        var go = Add<SpriteRenderer>(name, parent).gameObject;
        // The optional child is named after its parent with "_inner" added.
        if (withChild) Add<SpriteRenderer>(name + "_inner", go);
        return go;
    }

    static elrivexLetter_i_u_yu Letter212(int k)
    {
        var go = Obj("Letter" + k);
        var l = go.AddComponent<elrivexLetter_i_u_yu>();
        l.CurAnimator = go.AddComponent<Animator>();
        l.CurTexture = Sprited("texture", go);
        l.CurTexture.AddComponent<Animator>();
        l.CurTextureSprite = Sprite("texture" + k);
        l.orderNum = Hidden("orderNum", go);
        l.robotLetterVoice = Clip("robotLetter" + k);
        l.CurLetterSprRender = new[] { Add<SpriteRenderer>("letter", go) };
        l.CurLetterSpr_w = new[] { Sprite("white" + k) };
        l.CurLetterSpr_y = new[] { Sprite("yellow" + k) };
        // 21 points 0.1 apart, from x -2 to 0 at y 1.
        l.CurPath = Enumerable.Range(0, 21).Select(p => Obj("point" + p, go, new Vector3(-2 + 0.1f * p, 1, 0)).transform).ToArray();
        l.pens = Enumerable.Range(0, 4).Select(p => Pen(go)).ToArray();
        return l;
    }

    static elrivexLetterTone_i_u_yu Tone212(int k)
    {
        var go = Obj("Tone" + k);
        var t = go.AddComponent<elrivexLetterTone_i_u_yu>();
        t.ball = Sprited("ball", go);
        // The ball's path is a single point, at (0.5, 0.5).
        t.ball.AddComponent<elrivexBallMove>().path = new[] { Obj("ballPath", go, new Vector3(0.5f, 0.5f, 0)).transform };
        t.Cur_tone = Sprited("tone", go);
        t.CurLetter = Sprited("letter", go, withChild: true);
        t.point = new[] { Sprited("point", go, withChild: true) };
        t.Cur_toneClip = Clip("tone" + k);
        return t;
    }

    // ---- Driving ----

    /// <summary>Runs until the named sound plays (from now on).</summary>
    static bool Hear(string name, float seconds) => HearOneOf(new[] { name }, seconds) != null;

    static string HearOneOf(string[] names, float seconds)
    {
        int from = Host.Sounds.Count;
        string heard = null;
        // The RunUntil result is ignored, so on timeout heard stays null and callers see null.
        Host.RunUntil(() => (heard = Host.Sounds.Skip(from).FirstOrDefault(names.Contains)) != null, seconds);
        return heard;
    }

    /// <summary>Waits for the letter to be played, then taps the bubble that carries it (or another).</summary>
    static void TapBubble(elrivex_Scene221 s, bool right)
    {
        string letter = HearOneOf(new[] { "i", "u", "yu" }, 15);
        Assert.NotNull(letter);
        // A short pause after the letter plays, before the tap.
        Host.Run(0.1f);
        // Comparing the name match with right picks, for true, the bubble carrying the letter and,
        // for false, the first bubble that does not.
        Host.Tap(s.Letters.First(b => (b.transform.GetChild(0).name == letter) == right).gameObject);
    }

    /// <summary>Presses on the stick and moves the finger up and to one side until the stick reads a direction.</summary>
    static void Tilt(elrivex_Joystack stick, float side)
    {
        Vector3 at = stick.transform.position;
        Host.Press(at);
        // Heights are tried in this order, and the loop stops as soon as the stick reads a
        // direction.
        foreach (float up in new[] { 1f, 2f, 3f, 0.5f, 1.5f, 2.5f })
        {
            if (stick.direct != elrivex_Joystack.Direct.Zero) return;
            Host.PointAt(at + new Vector3(side * 1.5f, up, 0));
            Host.Frame();
        }
        // Fails if none of the six positions gave a direction. The finger stays pressed on return.
        Assert.NotEqual(elrivex_Joystack.Direct.Zero, stick.direct);
    }
}
