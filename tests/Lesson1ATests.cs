/*
 * Plays lesson scenes 111 to 131 end to end in the test host. Each test loads a scene by name,
 * then lays a manager component and fills its fields with objects, animators and clips. It then
 * either runs time until the next scene loads (Reaches) or drives input: taps, and pointer drags
 * through DragThrough. Lay120 and Lay131 hold the shared layouts for the scenes tested more than
 * once. In scene 131, AwaitPrompt reads the asked letter from the sound log, looking only past a
 * given index so an earlier prompt is not reused. Finished scenes are checked for their LevelLock
 * entry both in memory and in the saved data.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Lesson 1, first half: scenes 111, 112, 113, 120 and 131, each from its start to the next scene.</summary>
public class Lesson1ATests : LessonTest
{
    [Fact]
    public void Scene111DogAndRobotTalkThenScene112Loads()
    {
        Host.LoadScene("elrivex_Scene111");
        Host.Lay(() =>
        {
            Camera();
            var s = Add<elrivex_Scene111>("Manager");
            s.robot = MakeRobot();
            s.dog = MakeDog();
            s.gameAnima = Anim("game");
            s.MaskErrorAnima = Anim("maskError");
            s.stoneAnima = Anim("stone");
            s.airExplodeParticle = Add<ParticleSystem>("airExplode");
            s.clickparticle = Add<ParticleSystem>("click");
            s.buttonBack = Back();
            s.buttonSkip = Skip();
            Clips(s);
        });

        // Within ten seconds of run time, the four voices play in turn, dog first, and no other
        // sound enters the log.
        Reaches("elrivex_Scene112", 10);
        Assert.Equal(new[] { "DogVoice1", "RobotVoice1", "DogVoice2", "RobotVoice2" }, Host.Sounds);
    }

    [Fact]
    public void Scene112AirshipArrivesWhileStonesFlyThenScene113Loads()
    {
        Host.LoadScene("elrivex_Scene112");
        GameObject airship = null;
        GameObject[] stones = null;
        Host.Lay(() =>
        {
            Camera();
            var s = Add<elrivex_Scene112>("Manager");
            // Three stones start at x -6 on rows 0 to 2, each with a destination at x 6 on the
            // same row. The airship starts at (-5.5, -4).
            stones = s.Stones = Enumerable.Range(0, 3).Select(i => Target("stone" + i, null, new Vector3(-6, i))).ToArray();
            s.destpos = Enumerable.Range(0, 3).Select(i => Obj("dest" + i, null, new Vector3(6, i)).transform).ToArray();
            airship = s.airship = Obj("airship", null, new Vector3(-5.5f, -4));
            s.buttonBack = Back();
            s.buttonSkip = Skip();
        });

        // The airship must reach (9.5, -4, 0), fifteen units right of its start, within four
        // seconds. Scene 113 loads one frame after arrival, not in the same frame, and by then at
        // least one stone has moved right of its start.
        Assert.True(Host.RunUntil(() => airship.transform.localPosition == new Vector3(9.5f, -4, 0), 4));
        Assert.False(Loaded("elrivex_Scene113"));
        Assert.Contains(stones, st => st.transform.position.x > -6);
        Host.Frame();
        Assert.True(Loaded("elrivex_Scene113"));
        NoErrors();
    }

    [Fact]
    public void Scene113IntroDialogueThenTappingTheRobotLoadsScene120()
    {
        Host.LoadScene("elrivex_Scene113");
        elrivex_Scene113 s = null;
        Host.Lay(() =>
        {
            Camera();
            s = Add<elrivex_Scene113>("Manager");
            s.dog_c = Obj("dog_c");
            // The dog_c, the handpoint, the robot and the dog all start inactive. The handpoint
            // turning on marks the end of the intro dialogue.
            s.dog_c.SetActive(false);
            s.capusele0_mask = Add<SpriteRenderer>("capsule0_mask").gameObject;
            s.handpoint = Obj("handpoint");
            s.handpoint.SetActive(false);
            s.gameAnima = Anim("game");
            s.capsule1Anima = Anim("capsule1");
            // ClipArray names the clips dog0 to dog4, robot0 to robot2 and alien0 to alien2. These
            // are the names in the expected order below, which leaves out the Effect_Yun sound.
            s.dogVoiceS = ClipArray("dog", 5);
            s.robotVoiceS = ClipArray("robot", 3);
            s.alienVoiceS = ClipArray("alien", 3);
            s.robot = MakeRobot(new Vector3(-6, -2.91f));
            // The collider is what lets the tap on "Robot" hit the robot. That tap must hide the
            // handpoint at once, and scene 120 must follow within two seconds.
            s.robot.gameObject.AddComponent<BoxCollider2D>();
            s.robot.gameObject.SetActive(false);
            s.dog = MakeDog(new Vector3(-0.82f, -2.87f));
            s.dog.gameObject.SetActive(false);
            s.alien = Obj("alien", null, new Vector3(1.95f, -3.06f)).AddComponent<oldAlien>();
            Armature("alienArmature", s.alien.gameObject);
            s.buttonBack = Back();
            s.buttonSkip = Skip();
            s.clickparticle = Add<ParticleSystem>("click");
            Clips(s);
        });

        Assert.True(Host.RunUntil(() => s.handpoint.activeSelf, 30));
        Assert.Equal(new[] { "dog0", "robot0", "alien0", "dog1", "alien1", "dog2", "alien2", "dog3", "robot1", "dog4", "robot2" },
                     Host.Sounds.Where(n => n != "Effect_Yun"));
        Host.Tap("Robot");
        Assert.False(s.handpoint.activeSelf);
        Reaches("elrivex_Scene120", 2);
    }

    [Fact]
    public void Scene120LettersAndFourToneDragsThenNextSavesLevelLockAndLoadsScene131()
    {
        var s = Lay120();
        var skipImage = s.buttonSkip.GetComponent<Image>();
        var tip = s.operationtip.transform;
        var p = s.balls.Select(b => b.transform.parent.position).ToArray();
        // Each stroke ends at an offset from its tone's parent, slightly past the target. Lay120
        // places the targets at (2,0), (2,1), (2,1) and (2,-1) and the ǎ corner at (1,-1), so ā
        // ends at (2.3,0) against a target of (2,0).
        Vector3[][] strokes =
        {
            new[] { p[0] + new Vector3(2.3f, 0) },                                    // ā: flat
            new[] { p[1] + new Vector3(2.3f, 1.15f) },                                // á: rising
            new[] { p[2] + new Vector3(1.05f, -1.05f), p[2] + new Vector3(2.5f, 2) }, // ǎ: down to the corner, then up
            new[] { p[3] + new Vector3(2.3f, -1.15f) },                               // à: falling
        };
        for (int k = 0; k < 4; k++)
        {
            // Tone k must be asked by its k-th arrow before its drag, and the skip image stays
            // hidden while LevelLock[120] is unset. Mark k must show as soon as the drag is
            // released.
            Assert.True(Host.RunUntil(() => tip.GetChild(k).gameObject.activeSelf, 30), "tone " + (k + 1) + " not asked");
            Assert.False(skipImage.enabled);
            DragThrough(s.balls[k], strokes[k]);
            Assert.True(s.ShenDiao[k].activeSelf, "tone " + (k + 1) + " mark not shown");
        }

        Assert.True(Host.RunUntil(() => s.NextButton.activeSelf, 30));
        Assert.True(s.replayButton.activeSelf);
        // After all four tones, the first tone letter shows "full2", the last of the three
        // full-letter sprites.
        Assert.Equal("full2", s.curLetterS[0].GetComponent<SpriteRenderer>().sprite.name);
        Host.Tap(s.NextButton);
        Reaches("elrivex_Scene131", 1);
        Assert.True(elrivexGameManager.getInstance().PermanentData.LevelLock[120]);
        Assert.True(Saved().LevelLock[120]);
    }

    [Fact]
    public void Scene120ASecondBallDraggedWhileTheFirstToneIsStillSoundingSkipsNoTone()
    {
        var s = Lay120();
        var tip = s.operationtip.transform;
        Assert.True(Host.RunUntil(() => tip.GetChild(0).gameObject.activeSelf, 30));
        // Ball 1 is dragged straight after ball 0, before tone 2 has been asked. That early drag
        // must not count: tone 2 is still asked, ball 1 stays, its mark stays hidden, and tone 3
        // is not asked even three seconds later.
        DragThrough(s.balls[0], s.balls[0].transform.parent.position + new Vector3(2.3f, 0));
        // At once, while ā still sounds, the child drags the next ball along its line.
        DragThrough(s.balls[1], s.balls[1].transform.parent.position + new Vector3(2.3f, 1.15f));

        Assert.True(Host.RunUntil(() => tip.GetChild(1).gameObject.activeSelf, 5), "tone 2 not asked");
        Host.Run(3);
        Assert.False(tip.GetChild(2).gameObject.activeSelf, "tone 3 asked before tone 2 was dragged");
        Assert.True(s.balls[1].activeSelf);
        Assert.False(s.ShenDiao[1].activeSelf);
        NoErrors();
    }

    [Fact]
    public void Scene120SkipIsOfferedOnceLevelLockIsSetAndLoadsScene131()
    {
        // LevelLock[120] is set before laying, so the scene offers skip within five seconds.
        elrivexGameManager.getInstance().PermanentData.LevelLock[120] = true;
        var s = Lay120();
        var skipImage = s.buttonSkip.GetComponent<Image>();

        Assert.True(Host.RunUntil(() => skipImage.enabled, 5));
        Host.Tap(s.buttonSkip.gameObject);
        Reaches("elrivex_Scene131", 1);
    }

    [Fact]
    public void Scene131NineRightKeysOpenTheDoorSaveLevelLockAndLoadScene132()
    {
        var s = Lay131();
        // The layout's animators are disabled, so the test calls the clip events on view1 and the
        // cover itself.
        var events = GameObject.Find("view1").GetComponent<AnimaEvents>();
        var cover = GameObject.Find("cover");
        var skipImage = s.buttonSkip.GetComponent<Image>();

        Assert.True(Host.RunUntil(() => s.HandPoint.activeSelf, 5));
        Host.Tap(s.HandPoint);
        Host.Run(0.5f);
        // Events of the view1 clip, halfway: the robot and the dog leave, the cover goes.
        events.SetRobotAndDog(0);
        cover.GetComponent<AnimaEvents>().destorythis();
        Assert.False(s.robot.gameObject.activeSelf);
        Assert.False(s.dog.gameObject.activeSelf);

        // heard marks the sound log's length so each AwaitPrompt looks only at prompts after the
        // last tap.
        int heard = Host.Sounds.Count;
        for (int n = 0; n < 9; n++)
        {
            string letter = AwaitPrompt(heard);
            heard = Host.Sounds.Count;
            // Taps a key that is still up and shows the asked letter. The nine keys read a, o, e
            // three times over, and the prompts "aeoeoaeao" ask three a, three e and three o. So
            // each tap finds an unused key, and all nine end in the right state.
            Host.Tap(s.KeyS.First(k => k.GetCurLetter() == letter && k.cur_st == elrivex_SceneKey.KeyState.up).gameObject);
            // Skip stays hidden after the first key, as LevelLock[131] is not set yet.
            if (n == 0) Assert.False(skipImage.enabled);
        }
        Assert.All(s.KeyS, k => Assert.Equal(elrivex_SceneKey.KeyState.right, k.cur_st));
        // Unity's equality reports a destroyed object as null, so this checks that the cover was
        // destroyed.
        Assert.True(cover == null);

        // The view1 clip plays back (ToOne) and its event brings the robot and the dog back.
        Assert.True(Host.RunUntil(() => Host.Triggers(s.view1Anima).Contains("ToOne"), 1));
        events.SetRobotAndDog(1);
        Assert.True(s.robot.gameObject.activeSelf);
        // By the time scene 132 loads, the door animator is on and LevelLock[131] is set in memory
        // and saved.
        Reaches("elrivex_Scene132", 3);
        Assert.True(s.doorAnima.enabled);
        Assert.True(elrivexGameManager.getInstance().PermanentData.LevelLock[131]);
        Assert.True(Saved().LevelLock[131]);
    }

    [Fact]
    public void Scene131WrongKeyShowsItsErrorMaskAndTheSameSoundIsAskedAgain()
    {
        var s = Lay131();
        Assert.True(Host.RunUntil(() => s.HandPoint.activeSelf, 5));
        Host.Tap(s.HandPoint);

        int heard = Host.Sounds.Count;
        string letter = AwaitPrompt(heard);
        heard = Host.Sounds.Count;
        // The first key whose letter differs from the asked one is tapped. Its child 2 is the
        // error mask, after the letter and the right mask.
        var wrong = s.KeyS.First(k => k.GetCurLetter() != letter);
        Host.Tap(wrong.gameObject);
        Host.Frame();
        Assert.Equal(elrivex_SceneKey.KeyState.error, wrong.cur_st);
        Assert.True(wrong.transform.GetChild(2).gameObject.activeSelf);
        Assert.Contains("Erroraudio", Host.Sounds.Skip(heard));
        Assert.Equal(letter, AwaitPrompt(heard));
        // After the same letter is asked again, the wrong key is back to up with its error mask
        // hidden.
        Assert.Equal(elrivex_SceneKey.KeyState.up, wrong.cur_st);
        Assert.False(wrong.transform.GetChild(2).gameObject.activeSelf);
        NoErrors();
    }

    // ---- layouts ----

    static elrivex_Scene120 Lay120()
    {
        Host.LoadScene("elrivex_Scene120");
        elrivex_Scene120 s = null;
        Host.Lay(() =>
        {
            Camera();
            s = Add<elrivex_Scene120>("Manager");
            s.view1 = Obj("view1");
            s.view2 = Obj("view2");
            s.view2.SetActive(false);
            s.CurLetterView1 = Add<SpriteRenderer>("letter", s.view1);
            Add<SpriteRenderer>("letterLine", s.CurLetterView1.gameObject);
            s.AlienMouth = Add<SpriteRenderer>("alienMouth", s.view1);
            s.letterSprite = Sprites("letter", 3);
            s.letterLineSprite = Sprites("line", 3);
            s.alienMouthSpite = Sprites("mouth", 3);
            s.fullletterSprite = Sprites("full", 3);
            s.orderNum = Enumerable.Range(0, 3).Select(i => Obj("order" + i, s.view1)).ToArray();
            foreach (var o in s.orderNum) o.SetActive(false);
            s.MyPen = Obj("pen");
            s.LineRendererObjs = Enumerable.Range(0, 2).Select(i => Add<LineRenderer>("stroke" + i).gameObject).ToArray();
            // path_a has 40 points and path_o and path_e 12 each. Each is a row at y 1 that starts
            // at x -1 and steps 0.05, so path_a runs from -1 to 0.95.
            s.path_a = Path("a", 40);
            s.path_o = Path("o", 12);
            s.path_e = Path("e", 12);

            // Each tone: a ball at its parent's origin and its target; ǎ also has a corner.
            Vector3[] dest = { new Vector3(2, 0), new Vector3(2, 1), new Vector3(2, 1), new Vector3(2, -1) };
            s.balls = new GameObject[4];
            s.balldestpos = new Transform[4];
            s.ShenDiao = new GameObject[4];
            s.curLetterS = new GameObject[4];
            for (int k = 0; k < 4; k++)
            {
                // The tone parents sit at x 3k-7, which gives -7, -4, -1 and 2, all at y 1 under
                // view2. Each ball sits at its parent's origin, where DragThrough starts.
                var tone = Obj("tone" + k, s.view2, new Vector3(3 * k - 7, 1));
                s.balls[k] = Target("ball" + (k + 1), tone);
                s.balldestpos[k] = Obj("dest" + k, tone, dest[k]).transform;
                s.ShenDiao[k] = Obj("mark" + k, tone);
                s.ShenDiao[k].SetActive(false);
                var letter = Add<SpriteRenderer>("toneLetter" + k, s.view2, new Vector3(0, -2)).gameObject;
                letter.AddComponent<Animator>().enabled = false;
                Obj("shape", letter);
                Obj("sound", letter).SetActive(false);
                s.curLetterS[k] = letter;
            }
            // The corner hangs under ball 2's parent at (1,-1). It is the bend of ǎ that the third
            // stroke passes near.
            s.balldestpos3 = Obj("corner", s.balls[2].transform.parent.gameObject, new Vector3(1, -1)).transform;

            var tip = Obj("tip");
            // Arrow i is child i of the tip, which is how the tests read which tone is asked.
            for (int i = 0; i < 4; i++) Obj("arrow" + i, tip).SetActive(false);
            s.operationtip = tip.AddComponent<OperationTip>();
            var mic = Obj("microphone");
            mic.AddComponent<AudioSource>();
            s.m_microphone = mic.AddComponent<elrivexMicroPhone>();
            mic.SetActive(false);
            s.replayButton = Obj("Replay");
            s.replayButton.AddComponent<Button>();
            s.replayButton.SetActive(false);
            s.NextButton = Obj("Next");
            s.NextButton.AddComponent<Button>();
            s.NextButton.SetActive(false);
            s.buttonBack = Back();
            s.buttonSkip = Skip();
            s.clickparticle = Add<ParticleSystem>("click");
            Clips(s, 0.2f, 7);
        });
        return s;
    }

    static elrivex_Scene131 Lay131()
    {
        Host.LoadScene("elrivex_Scene131");
        elrivex_Scene131 s = null;
        Host.Lay(() =>
        {
            Camera();
            s = Add<elrivex_Scene131>("Manager");
            s.robot = MakeRobot();
            s.dog = MakeDog();
            var view1 = Obj("view1");
            s.view1Anima = view1.AddComponent<Animator>();
            s.view1Anima.enabled = false;
            view1.AddComponent<AnimaEvents>();
            var cover = Add<SpriteRenderer>("cover", view1).gameObject;
            cover.AddComponent<AudioSource>();
            cover.AddComponent<AnimaEvents>();
            s.doorAnima = Anim("door");
            s.HandPoint = Target("HandPoint", Obj("HandPointRoot"), new Vector3(0, 2));
            s.HandPoint.SetActive(false);
            for (int i = 0; i < 9; i++)
            {
                var key = Target("key" + i, null, new Vector3(1.5f * i - 6, -2));
                // "aoe"[i % 3] gives the keys a, o, e, a, o, e and so on. The children are laid
                // letter, right mask, error mask, in that order, so the error mask is child 2.
                Add<SpriteRenderer>("letter", key).sprite = Sprite("aoe"[i % 3].ToString());
                Obj("rightMask", key).SetActive(false);
                Obj("errorMask", key).SetActive(false);
                s.KeyS[i] = key.AddComponent<elrivex_SceneKey>();
            }
            s.playerEffect = Add<SpriteRenderer>("player");
            s.playerEffect.enabled = false;
            // The sound asked at each step, named after the letter it says.
            s.playerVoiceClip = "aeoeoaeao".Select(c => Clip("say " + c)).ToArray();
            s.buttonBack = Back();
            s.buttonSkip = Skip();
            s.clickparticle = Add<ParticleSystem>("click");
            Clips(s);
        });
        return s;
    }

    // ---- kit for these scenes ----

    static Animator Anim(string name)
    {
        // Animators start disabled, so a scene's own code has to enable one for it to play. The
        // door check in the scene 131 test relies on this.
        var a = Add<Animator>(name);
        a.enabled = false;
        return a;
    }

    static AudioClip[] ClipArray(string name, int n) => Enumerable.Range(0, n).Select(i => Clip(name + i)).ToArray();

    /// <summary>
    /// Lays n points named "path_" plus the name and index, in a row at y 1 from x -1, 0.05 apart.
    /// </summary>
    static Transform[] Path(string name, int n) =>
        Enumerable.Range(0, n).Select(i => Obj("path_" + name + i, null, new Vector3(0.05f * i - 1, 1)).transform).ToArray();

    /// <summary>Presses on the object, moves the pointer through the world points, ten frames a leg, releases.</summary>
    static void DragThrough(GameObject target, params Vector3[] points)
    {
        // Each leg is split into ten steps, with one frame per step, and the next leg starts where
        // the last one ended. For example, a leg from (0,0) to (2,0) points at x 0.2, 0.4, up to
        // 2.0.
        Vector3 from = target.transform.position;
        Host.Press(from);
        foreach (var to in points)
        {
            for (int i = 1; i <= 10; i++) { Host.PointAt(from + (to - from) * (i / 10f)); Host.Frame(); }
            from = to;
        }
        Host.Release();
    }

    /// <summary>Runs until scene 131 plays a sound to answer after the given point of the sound log; gives its letter.</summary>
    static string AwaitPrompt(int since)
    {
        // Waits up to eight seconds for a prompt. Last picks the newest prompt if several played,
        // and Substring(4) drops "say " to leave the letter.
        Assert.True(Host.RunUntil(() => Host.Sounds.Skip(since).Any(n => n.StartsWith("say ")), 8), "no sound asked");
        return Host.Sounds.Skip(since).Last(n => n.StartsWith("say ")).Substring(4);
    }
}
