/*
 * Drives lesson 3's scenes through the test host. Each test loads a scene by name and builds its
 * objects inside Host.Lay by assigning the scene class's public fields. It then plays the scene
 * with taps, drags and elapsed game time, and asserts on the sounds logged, the objects shown and
 * the scene reached. Static helpers build pieces repeated across scenes, and People attaches the
 * back, skip, dog and robot set by reflection, so scene classes declaring different subsets can
 * share it. Heard scans only sounds logged after it is called, so tests call it in the order the
 * scene plays its prompts.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Lesson 3, scene by scene: each test lays its scene out as the editor would (the scene's class on
/// "Manager"), plays it with taps, drags and game time, and checks where the player ends up.
/// </summary>
public class Lesson3Tests : LessonTest
{
    /// <summary>
    /// The three finals shared by scenes 311 to 323. Their order is relied on: scene 321 places its
    /// targets left to right by index, and scene 323's loop waits for prompts in this sequence.
    /// </summary>
    static readonly string[] Vowels = { "ai", "ei", "ui" };

    /// <summary>
    /// Scene 311 is laid out with one card whose sprite and clip arrays hold three entries each,
    /// one per traced letter. The test then follows the whole path: robot tap, hand-fired view1
    /// events, each letter traced in turn, Next, and the level lock for 311.
    /// </summary>
    [Fact]
    public void Scene311_RobotCardsAndTracingThenNextGoesTo321()
    {
        Host.LoadScene("elrivex_Scene311");
        // The scene and events references start null and are assigned inside the Lay callback; the
        // test body reads them afterwards, so the callback has to have run by the time Lay
        // returns.
        elrivex_Scene311 s = null;
        AnimaEvents events = null;
        Host.Lay(() =>
        {
            Camera();
            s = Manager<elrivex_Scene311>();
            s.view1 = Add<Animator>("view1").gameObject;
            // view1 carries AnimaEvents so the test can fire its clip events directly, as it does
            // with SetRobotAndDog311 below.
            events = s.view1.AddComponent<AnimaEvents>();
            s.view2 = Obj("view2");
            s.view3 = Add<Animator>("view3").gameObject;
            s.hintpoint = Hidden("hintpoint");
            s.microphone = Mic();
            s.NextandReplay = Obj("NextandReplay");
            s.NextButton = Add<Button>("Next", s.NextandReplay);
            s.ReplayButton = Add<Button>("Replay", s.NextandReplay);
            // Next and Replay share this parent, which starts hidden; the test later waits for it
            // to turn active as the sign that all three letters were traced.
            s.NextandReplay.SetActive(false);
            var card = Add<ElrivexLetter311>("card", s.view2);
            card.gameObject.AddComponent<Animator>();
            // Each card display pairs a SpriteRenderer built by R with a set of three sprites of
            // the same base name.
            card.CurLetter = R("letter", card.gameObject); card.CurLetterSprite = Sprites("letter", 3);
            card.CurLetterpoint = R("point", card.gameObject); card.CurLetterpointSprite = Sprites("point", 3);
            card.Pic = R("pic", card.gameObject); card.PicSprite = Sprites("pic", 3);
            card.TextPic = R("text", card.gameObject); card.TextPicSprite = Sprites("text", 3);
            card.Pic2Anima = Add<Animator>("pic2", card.gameObject);
            card.CurLetterAudioSource = card.gameObject.AddComponent<AudioSource>();
            card.CurLetterAudioClips = Vowels.Select(n => Clip(n)).ToArray();
            s.CurLetter = card;
            // The traced letters are built in Vowels order, so the last one traced is ui, whose
            // fourth tone clip the test later expects to have heard.
            s.DrowLetters = Vowels.Select(n => Letter311(n, s)).ToArray();
            People(s);
            Clips(s, 0.5f, 3);
        });

        Host.Run(1);
        Host.Tap("Robot");
        events.SetRobotAndDog311(0); // as view1's clip does when the cards come in
        Assert.False(s.robot.gameObject.activeSelf);
        foreach (var letter in s.DrowLetters)
        {
            // Letters are traced one at a time: each is waited on for up to 60 seconds until its
            // b_Drow flag is set, and only then are its four path points handed to Trace.
            Assert.True(Host.RunUntil(() => letter.b_Drow, 60));
            Trace(letter.path);
        }
        Assert.True(Host.RunUntil(() => s.NextandReplay.activeSelf, 10));
        Host.Tap(s.NextButton.gameObject);
        events.SetRobotAndDog311(1); // view1's clip brings them back
        Assert.True(s.dog.gameObject.activeSelf);
        Assert.Contains("ui4", Host.Sounds); // the last tone of the last traced letter

        // The second argument is the LevelLock index that Reached checks both in memory and in the
        // saved data.
        Reached("elrivex_Scene321", 311);
    }

    /// <summary>
    /// Scene 321 is answered six times, once per entry of LetterVoices, each time by tapping the
    /// target whose name matches the vowel just heard.
    /// </summary>
    [Fact]
    public void Scene321_TapTheLampLetterPlayedSixTimesThenGoesTo322()
    {
        Host.LoadScene("elrivex_Scene321");
        elrivex_Scene321 s = null;
        Host.Lay(() =>
        {
            Camera();
            s = Manager<elrivex_Scene321>();
            People(s);
            s.lampAnima = Add<Animator>("lamp");
            s.lampAnima.enabled = false;
            s.door = Obj("door", null, new Vector3(-2.21f, 2, 0)).transform;
            // Targets for ai, ei and ui sit at x -3, 0 and 3 (from -3 + 3 * i for i = 0, 1, 2),
            // each named by its vowel.
            for (int i = 0; i < 3; i++) Target(Vowels[i], null, new Vector3(-3 + 3 * i, 1, 0));
            // Each route gets three points from Points, here at x 0, 1 and 2 with y 4.
            s.RoatVector_ai = Points("to_ai", 3);
            s.RoatVector_ei = Points("to_ei", 3);
            s.RoatVector_ui = Points("to_ui", 3);
            // The robot's six prompts, in the order the scene checks the answers.
            s.LetterVoices = new[] { "ai", "ui", "ei", "ui", "ai", "ei" }.Select(n => Clip(n)).ToArray();
            Clips(s);
        });

        // Heard returns the clip name, which is also the target's object name, so tapping by it
        // answers the prompt; if the first prompt is ai, the first tap goes to the target at x -3.
        for (int i = 0; i < 6; i++) Host.Tap(Heard(n => Vowels.Contains(n)));

        Reached("elrivex_Scene322", 321);
    }

    /// <summary>
    /// Scene 322 runs three rounds; in each, the test listens for a battery's toned sound and drags
    /// the battery of that vowel onto the electric point.
    /// </summary>
    [Fact]
    public void Scene322_DragTheBatteryWhoseLetterIsPlayedThreeRoundsThenGoesTo323()
    {
        Host.LoadScene("elrivex_Scene322");
        elrivex_Scene322 s = null;
        AnimaEvents events = null;
        Host.Lay(() =>
        {
            Camera();
            s = Manager<elrivex_Scene322>();
            People(s);
            s.electricTrans = Obj("electric", null, new Vector3(0, 2, 0)).transform;
            s.displays = Enumerable.Range(0, 3).Select(i => Add<Animator>("display" + i)).ToArray();
            foreach (var d in s.displays) d.enabled = false;
            s.HintPoint = Hidden("hintpoint");
            s.elevator = Obj("elevator").transform;
            events = s.elevator.gameObject.AddComponent<AnimaEvents>();
            s.door = Add<Animator>("door").gameObject;
            s.door.GetComponent<Animator>().enabled = false;
            // Battery spawn points sit at x -3, 0 and 3, with y -1.
            s.batteryCreatPoss = Enumerable.Range(0, 3).Select(i => Obj("pos" + i, null, new Vector3(-3 + 3 * i, -1, 0)).transform).ToArray();
            var prefabs = Hidden("prefabs");
            s.batteryPrefabs = Vowels.Select(n =>
            {
                // Each battery prefab is named by its bare vowel, the name the drag later looks up
                // with GameObject.Find.
                var b = Target(n, prefabs);
                b.AddComponent<AudioSource>();
                var l = b.AddComponent<elrivexSceneLetter322>();
                l.CurTone = R("tone", b);
                l.CurToneSprites = Sprites("tone", 4);
                // Four tone clips per battery, e.g. ei1 to ei4 for the ei battery.
                l.CurLetterAudioClips = Tones(n);
                return b;
            }).ToArray();
            Clips(s);
        });

        Host.Run(0.1f);
        events.OpenDoor(); // the elevator's arrival clip opens the door
        for (int round = 0; round < 3; round++)
        {
            // Only three-character names whose first two characters are a vowel fit, so "ei3" is
            // taken while a bare "ei" is passed over.
            string heard = Heard(n => n.Length == 3 && Vowels.Contains(n[..2])); // a battery says e.g. "ei3"
            // heard[..2] drops the tone digit, so "ei3" becomes "ei", and that battery is dragged
            // to the electric point at (0, 2).
            Host.Drag(GameObject.Find(heard[..2]), s.electricTrans.position);
        }

        Reached("elrivex_Scene323", 322);
    }

    /// <summary>
    /// Scene 323 puts six stones on one belt, three of them distractors; for each asked vowel, the
    /// test taps the matching stone once it has moved along the belt.
    /// </summary>
    [Fact]
    public void Scene323_TapTheStoneOnTheBeltWhoseLetterIsAskedThenGoesTo331()
    {
        Host.LoadScene("elrivex_Scene323");
        elrivex_Scene323 s = null;
        Host.Lay(() =>
        {
            Camera();
            s = Manager<elrivex_Scene323>();
            People(s);
            s.elevatorDoor = Add<Animator>("elevatorDoor").gameObject;
            s.elevatorDoor.GetComponent<Animator>().enabled = false;
            s.gears = new[] { Add<elrivexRoationSelf>("gear") };
            s.gears[0].enabled = false;
            s.effect = Hidden("effect");
            s.belt2 = Obj("belt2", null, new Vector3(0, -1, 0)).transform;
            // Asked vowels and distractors alternate in this list, and every stone starts at local
            // x 7.5 on belt2, which sits at (0, -1).
            foreach (var n in new[] { "a", "ai", "o", "ei", "e", "ui" })
            {
                var stone = Target(n, s.belt2.gameObject, new Vector3(7.5f, 0.2f, 0));
                stone.AddComponent<ElrivexLetter323>();
                s.pyStones.Add(stone);
            }
            s.Dtone_aiEiui = Vowels.Select(n => Clip(n)).ToArray();
            Clips(s);
        });

        foreach (var letter in Vowels) // the dog asks ai, ei, ui in turn
        {
            Heard(n => n == letter, 60);
            // Stones are found by the name Target gave them, and Single expects exactly one stone
            // per name.
            var stone = s.pyStones.Single(p => p.name == letter);
            // Tapped once it has left the pile at the belt's start.
            Assert.True(Host.RunUntil(() => stone.transform.localPosition.x < 6.4f, 30));
            Host.Tap(stone);
        }

        Reached("elrivex_Scene331", 323);
    }

    /// <summary>
    /// Scene 331 is played through: three cards, tracing g, k and h, then the belt, where each
    /// asked letter's box is tapped while on it. After each tap, the test waits for that box's gun
    /// part to lose its parent before moving to the next letter.
    /// </summary>
    [Fact]
    public void Scene331_CardsTracingThenBoxesGKHGoesTo342()
    {
        var s = Lay331();
        ToBoxBelt(s);
        foreach (var letter in new[] { "g", "k", "h" })
        {
            Heard(n => n == letter);
            // Each box is found by the box_ prefix that Box gives it.
            var box = s.Boxs.Single(b => b.name == "box_" + letter);
            // A box is tapped only once OnBelt holds, never while it waits at x 8.
            Assert.True(Host.RunUntil(() => OnBelt(box), 30));
            Host.Tap(box.gameObject);
            Assert.True(Host.RunUntil(() => box.gunComponent.transform.parent == null, 5)); // its gun part comes out
        }

        Reached("elrivex_Scene342", 331);
    }

    /// <summary>
    /// A wrong tap must sound, switch off the box's collider, reset the box and send it round
    /// again, with NoErrors passing at the end.
    /// </summary>
    [Fact]
    public void Scene331_AWrongBoxPlaysTheErrorVoiceIsResetAndComesRoundAgain()
    {
        var s = Lay331();
        ToBoxBelt(s);
        Heard(n => n == "g");
        var wrong = s.Boxs.Single(b => b.name == "box_b");
        Assert.True(Host.RunUntil(() => OnBelt(wrong), 30));
        Host.Tap(wrong.gameObject);
        Assert.Equal(new[] { "box_b", "error" }, Host.Sounds.TakeLast(2)); // its own letter, cut by the error voice
        var collider = wrong.GetComponent<BoxCollider2D>();
        // Right after the wrong tap, the box's collider is already off, so it cannot be tapped
        // again while it resets.
        Assert.False(collider.enabled);

        Assert.True(Host.RunUntil(() => collider.enabled, 5)); // reset: shut, at the belt's end, waiting to be fed
        Assert.Equal(ElrivexBox331.boxSt.Show, wrong.curSt);
        // 8 is the x at which Box places every box and sets its target, so the reset returns the
        // box to its starting point.
        Assert.Equal(8, wrong.transform.localPosition.x);
        Assert.True(Host.RunUntil(() => OnBelt(wrong), 30)); // and comes round from the belt's start again
        NoErrors();
    }

    /// <summary>
    /// A second box tapped while the right one is leaving must count neither as an answer nor as an
    /// error.
    /// </summary>
    [Fact]
    public void Scene331_AnotherBoxTappedWhileTheRightOneOpensIsIgnoredAndTheNextLetterIsAsked()
    {
        var s = Lay331();
        ToBoxBelt(s);
        Heard(n => n == "g");
        var right = s.Boxs.Single(b => b.name == "box_g");
        var wrong = s.Boxs.Single(b => b.name == "box_b");
        // Both boxes must be on the belt at once, so each tap lands on a box in play.
        Assert.True(Host.RunUntil(() => OnBelt(right) && OnBelt(wrong), 30));
        Host.Tap(right.gameObject);
        Host.Tap(wrong.gameObject); // while the right box flies out

        // The pattern accepts g, k or h, so a repeated g would fail this equality rather than time
        // out. Hearing k shows the first answer was taken and the stray tap ignored.
        Assert.Equal("k", Heard(n => n is "g" or "k" or "h"));
        NoErrors();
    }

    /// <summary>
    /// Scene 342 in full: gun parts go to their slots, both machines are pressed in turn, then nine
    /// stones are dropped on the gun before the move to 361.
    /// </summary>
    [Fact]
    public void Scene342_GunPartsMachinesAndStonesOnTheGunThenGoesTo361()
    {
        var (s, guns) = Lay342();

        // Part i goes to slot i: gun1 at x -5 to gunpos1 at (-2, 3), gun2 at x -3 to gunpos2 at
        // (0, 3), and gun3 at x -1 to gunpos3 at (2, 3).
        for (int i = 0; i < 3; i++)
            Host.Drag(guns[i], new[] { s.gunpos1, s.gunpos2, s.gunpos3 }[i].position);
        // The left hint appearing within five seconds is the sign that all three parts were
        // accepted.
        Assert.True(Host.RunUntil(() => s.HintPointLeft.activeSelf, 5));
        Host.Tap("machineLeft");
        Assert.True(s.HintPointRight.activeSelf);
        Host.Tap("machineRight");
        // Three letters, each stone dropped on the gun once per letter.
        for (int drop = 0; drop < 9; drop++)
        {
            // drop % 3 cycles through ai, ei and ao, so drops 0 to 8 use stones 0, 1, 2, 0, 1, 2,
            // 0, 1, 2.
            var stone = s.pyinStones[drop % 3].gameObject;
            // Each stone is built at local (0, -2) under its stonePos parent, so this waits until
            // it is back at that parent's origin before dragging it.
            Assert.True(Host.RunUntil(() => stone.transform.localPosition == Vector3.zero, 20));
            Host.Drag(stone, s.Gun.transform.position);
            Host.Run(1);
        }
        // hao2 is the last entry of the pinyin table, h with ao, so hearing it shows the final
        // combination was played.
        Assert.Contains("hao2", Host.Sounds);

        Reached("elrivex_Scene361", 342);
    }

    /// <summary>
    /// Tapping all three parts in one frame must still open only the left machine, and a second
    /// left press must not bring up the right hint.
    /// </summary>
    [Fact]
    public void Scene342_GunPartsTappedTogetherOpenTheLeftMachineForOnePressOnly()
    {
        var (s, guns) = Lay342();
        foreach (var gun in guns) Host.Tap(gun); // all three fly to their slots at once
        Assert.True(Host.RunUntil(() => s.HintPointLeft.activeSelf, 5));
        Host.Tap("machineLeft");
        Host.Tap("machineRight");
        Host.Tap("machineLeft"); // pressed again

        Assert.False(s.HintPointRight.activeSelf);
        NoErrors();
    }

    /// <summary>
    /// Scene 361 over six rounds: in each, the germ whose syllable is heard is tapped once all four
    /// germs stand on their destinations. Then the boat is tapped, the select scene loads, and the
    /// saved LsceneName entry under '3' is checked.
    /// </summary>
    [Fact]
    public void Scene361_TapTheGermWhoseSyllableIsPlayedThenTheBoatGoesToSelect()
    {
        elrivexGameManager.getInstance().PermanentData.LsceneName['3'] = "elrivex_Scene361"; // left here by Back
        var s = Lay361();

        for (int round = 0; round < 6; round++)
        {
            string heard = Heard(n => n.StartsWith("Bacteria_"));
            // germs is a deferred query, so each Count and Single below re-reads the game object's
            // current children rather than a snapshot.
            var germs = Children(s.game.transform).Select(t => t.gameObject);
            // A germ counts as arrived only when its position equals a destination exactly; four
            // arrivals means the whole group is in place.
            Assert.True(Host.RunUntil(() => germs.Count(g => s.BacterdestPoss.Any(d => d.position == g.transform.position)) == 4, 20));
            // The heard name matches a germ's object name because Pinyin uses one string for both.
            // Groups share some names, such as Bacteria_gei3, so Single needs only the current
            // group to be under game.
            Host.Tap(germs.Single(g => g.name == heard));
        }
        Assert.True(Host.RunUntil(() => s.Attackhint.activeSelf, 30));
        Host.Tap("BacteriaBoat");
        Reaches("elrivex_Select", 20);

        var saved = Saved();
        // The entry under '3' was set to elrivex_Scene361 at the start, so this shows the save
        // moved it to elrivex_Scene311.
        Assert.Equal("elrivex_Scene311", saved.LsceneName['3']);
    }

    /// <summary>
    /// A tap on the right germ while a wrong one is being handled must not break the round; the
    /// right germ is tapped again later, and the next group must still be asked.
    /// </summary>
    [Fact]
    public void Scene361_TheRightGermTappedWhileAWrongOneIsPunishedIsShotWhenTappedAgain()
    {
        var s = Lay361();
        string heard = Heard(n => n.StartsWith("Bacteria_"));
        var germs = Children(s.game.transform).Select(t => t.gameObject);
        Assert.True(Host.RunUntil(() => germs.Count(g => s.BacterdestPoss.Any(d => d.position == g.transform.position)) == 4, 20));
        var right = germs.Single(g => g.name == heard);
        // Any germ other than the heard one serves as the wrong tap.
        Host.Tap(germs.First(g => g != right));
        Host.Run(0.1f);
        Host.Tap(right); // while the gun still turns to the wrong one
        Host.Run(3);
        Host.Tap(right); // and again, once the wrong one has hopped back

        Heard(n => n.StartsWith("Bacteria_")); // the second group is asked
        NoErrors();
    }

    /// <summary>
    /// Here the right germ is tapped before its group has reached the destinations; the round must
    /// still end and leave only the next group.
    /// </summary>
    [Fact]
    public void Scene361_TheFirstGermTappedAsSoonAsItsSyllableIsPlayedEndsTheRoundCleanly()
    {
        var s = Lay361();
        string heard = Heard(n => n.StartsWith("Bacteria_"));
        var germs = Children(s.game.transform).Select(t => t.gameObject);
        Host.Tap(germs.Single(g => g.name == heard));

        Heard(n => n.StartsWith("Bacteria_")); // the second group is asked
        Assert.True(Host.RunUntil(() => germs.Count(g => s.BacterdestPoss.Any(d => d.position == g.transform.position)) == 4, 20));
        // Because germs re-reads the children, a count of four means the first group's germs are
        // all gone from game.
        Assert.Equal(4, germs.Count()); // and no germ of the first group is left behind
        NoErrors();
    }

    // ---- Scene 342 laid out: three gun parts (gun1..gun3) and the two machines ----

    static (elrivex_Scene342, GameObject[]) Lay342()
    {
        // Lay342 returns the three gun parts alongside the scene, since the layout does not assign
        // them to any scene field.
        Host.LoadScene("elrivex_Scene342");
        elrivex_Scene342 s = null;
        GameObject[] guns = null;
        Host.Lay(() =>
        {
            Camera();
            s = Manager<elrivex_Scene342>();
            People(s);
            // Slots sit at x -2, 0 and 2 (from -4 + 2 * i for i = 1 to 3), all at y 3.
            var slots = Enumerable.Range(1, 3).Select(i => Obj("gunpos" + i, null, new Vector3(-4 + 2 * i, 3, 0)).transform).ToArray();
            (s.gunpos1, s.gunpos2, s.gunpos3) = (slots[0], slots[1], slots[2]);
            // Parts named gun1 to gun3 sit at x -5, -3 and -1, with y -0.5.
            guns = Enumerable.Range(1, 3).Select(i => Target("gun" + i, null, new Vector3(-7 + 2 * i, -0.5f, 0))).ToArray();
            s.MachineLeft = Add<SpriteRenderer>("machineLeft", null, new Vector3(-7, 1, 0)).gameObject;
            s.MachineRight = Add<SpriteRenderer>("machineRight", null, new Vector3(7, 1, 0)).gameObject;
            s.effectLeft = Hidden("effectLeft");
            s.effectRight = Hidden("effectRight");
            s.HintPointLeft = Hidden("hintLeft");
            s.HintPointRight = Hidden("hintRight");
            s.thunderparticle1 = Add<ParticleSystem>("thunder").gameObject;
            s.thunderparticle1.SetActive(false);
            var prefabs = Hidden("prefabs");
            // The pinyin the gun letters g k h make with the stones ai, ei/ui and ao at their tones.
            var pinyin = new[] { "gai1", "gei3", "gao1", "kai1", "kui3", "kao4", "hai3", "hei1", "hao2" };
            s.Gun = Add<ElrivexGunLetter>("Gun", null, new Vector3(0, 1.5f, 0));
            s.Gun.LetterSprites = new[] { Sprite("g"), Sprite("k"), Sprite("h") };
            s.Gun.gunLetter = R("gunLetter", s.Gun.gameObject);
            s.Gun.gunLetterAll = Obj("gunLetterAll", s.Gun.gameObject).transform;
            // The gun and the screen each get their own set of pinyin prefabs under the same
            // hidden holder, built from the same nine names.
            s.Gun.pyPrefabs = Pinyin(prefabs, pinyin);
            s.Gun.gameObject.SetActive(false);
            s.ScreenView = Add<ElrivexLetterScreenView>("screen", null, new Vector3(0, 4, 0));
            s.ScreenView.creatpos = Obj("creatpos", s.ScreenView.gameObject).transform;
            s.ScreenView.pyPrefabs = Pinyin(prefabs, pinyin);
            s.ScreenView.gameObject.SetActive(false);
            // Stones ai, ei and ao each sit under a stonePos parent at x -3, 0 and 3, y -1.5,
            // offset to local (0, -2).
            s.pyinStones = new[] { "ai", "ei", "ao" }.Select((n, i) =>
            {
                var stone = Target(n, Obj("stonePos" + i, null, new Vector3(-3 + 3 * i, -1.5f, 0)), new Vector3(0, -2, 0));
                var l = stone.AddComponent<ElrivexLetter342>();
                (l.ei, l.ui) = (Sprite("ei"), Sprite("ui"));
                l.CurTone = R("tone", stone);
                l.CurToneSprite = Sprites("tone", 4);
                return l;
            }).ToArray();
            Clips(s);
        });
        return (s, guns);
    }

    // ---- Scene 361 laid out: four germs a round come out of the boat ----

    static elrivex_Scene361 Lay361()
    {
        Host.LoadScene("elrivex_Scene361");
        elrivex_Scene361 s = null;
        Host.Lay(() =>
        {
            Camera();
            s = Manager<elrivex_Scene361>();
            People(s);
            // People creates the dog and robot, but this scene switches both off.
            s.dog.gameObject.SetActive(false);
            s.robot.gameObject.SetActive(false);
            s.buttonVoice = Add<ElrivexButtonVoice>("voice");
            s.buttonVoice.gameObject.AddComponent<Button>();
            s.buttonVoice.gameObject.AddComponent<Image>();
            s.game = Obj("game");
            var prefabs = Hidden("prefabs");
            var germ = Target("Bacteria", prefabs);
            germ.AddComponent<Animator>().enabled = false;
            germ.AddComponent<AudioSource>().clip = Clip("die");
            var b = germ.AddComponent<Bacteria>();
            b.curArmature = Armature("body", germ);
            b.CreatPyPos = Obj("py", germ).transform;
            s.bacteriaPrefab = germ;
            // The boat starts with its collider off; the test taps it only after Attackhint shows.
            s.BacteriaBoat = Target("BacteriaBoat", null, new Vector3(6, 3.5f, 0));
            s.BacteriaBoat.GetComponent<BoxCollider2D>().enabled = false;
            s.BacteriaBoatSmoke = Obj("smoke");
            s.BacteriaBoatCreatPos = Obj("creatPos", null, new Vector3(6, 2, 0)).transform;
            // Six groups of four syllables, one group per round; names can repeat across groups,
            // as Bacteria_gei3 does in the first and fourth.
            s.BacteriaPyPrefabs1 = Pinyin(prefabs, "Bacteria_gai1", "Bacteria_gai4", "Bacteria_gei3", "Bacteria_gai3");
            s.BacteriaPyPrefabs2 = Pinyin(prefabs, "Bacteria_hei1", "Bacteria_kai3", "Bacteria_kai1", "Bacteria_kai4");
            s.BacteriaPyPrefabs3 = Pinyin(prefabs, "Bacteria_hai1", "Bacteria_hai3", "Bacteria_hai2", "Bacteria_hai4");
            s.BacteriaPyPrefabs4 = Pinyin(prefabs, "Bacteria_gui1", "Bacteria_gui4", "Bacteria_gui3", "Bacteria_gei3");
            s.BacteriaPyPrefabs5 = Pinyin(prefabs, "Bacteria_kui1", "Bacteria_kui2", "Bacteria_kui4", "Bacteria_kui3");
            s.BacteriaPyPrefabs6 = Pinyin(prefabs, "Bacteria_hui4", "Bacteria_hui1", "Bacteria_hui3", "Bacteria_hui2");
            s.Gun = Add<ElrivexGunLetter361>("Gun", null, new Vector3(0, -3.5f, 0));
            s.Gun.CreatPyPos = Obj("pyPos", s.Gun.gameObject).transform;
            s.Gun.bulletCreatPos = Obj("muzzle", s.Gun.gameObject, new Vector3(0, 1, 0));
            s.Gun.bullet = Add<elrivexBullet>("bullet", null, new Vector3(10, 0, 0));
            s.Gun.bullet.gameObject.AddComponent<Animator>();
            s.Gun.bullet.gameObject.AddComponent<AudioSource>().clip = Clip("shot");
            s.Gun.FireLoop = Hidden("fireLoop");
            s.Attackhint = Hidden("attackHint");
            // Four destinations at x -4.5, -1.5, 1.5 and 4.5, all at y 4, from Points with start
            // -4.5 and step 3.
            s.BacterdestPoss = Points("dest", 4, -4.5f, 3);
            s.Explode = Hidden("explode");
            s.FireMagic = Hidden("fireMagic");
            Clips(s);
        });
        return s;
    }

    // ---- Scene 331 laid out and played up to its box belt ----

    static elrivex_Scene331 Lay331()
    {
        // Lay331 only builds the scene; playing it up to the belt is left to ToBoxBelt.
        Host.LoadScene("elrivex_Scene331");
        elrivex_Scene331 s = null;
        Host.Lay(() =>
        {
            Camera();
            s = Manager<elrivex_Scene331>();
            People(s);
            s.microphone = Mic();
            s.NextButton = Add<Button>("Next");
            s.ReplayButton = Add<Button>("Replay");
            s.NextButton.gameObject.SetActive(false);
            s.ReplayButton.gameObject.SetActive(false);
            s.hintpoint = Hidden("hintpoint");
            s.viewAnimator1 = Add<Animator>("view1");
            s.viewAnimator1.enabled = false;
            s.view2 = Obj("view2");
            s.pinyinBg = Add<Animator>("pinyinBg", s.view2);
            s.CurLetter = R("letter", s.view2); s.CurLetterSprite = Sprites("letter", 3);
            s.CurPic = R("pic", s.view2); s.CurPicSprite = Sprites("pic", 3);
            s.CurText = R("text", s.view2); s.CurTextSprite = Sprites("text", 3);
            // Letters g, k and h get destinations at x -4, 0 and 4, all at y 3.5.
            s.DrowLetters = new[] { "g", "k", "h" }.Select((n, i) => Letter331(n, s, i)).ToArray();
            // The belt: boxes wait at its end (x 8) in state Show; the g, k and h boxes hold gun parts.
            var belt = Obj("belt", null, new Vector3(0, 1.5f, 0));
            // The b and d boxes have no gun part; the wrong-box tests use b.
            s.Boxs = new[] { "b", "g", "d", "k", "h" }.Select(n => Box(n, belt, "gkh".Contains(n))).ToArray();
            s.RightBoxAudio = new[] { "g", "k", "h" }.Select(n => Clip(n)).ToArray();
            Clips(s, 0.5f, 3);
        });
        return s;
    }

    /// <summary>Taps the robot, hears the three cards, traces g k h and taps Next.</summary>
    static void ToBoxBelt(elrivex_Scene331 s)
    {
        // The hint point must show before the robot is tapped.
        Assert.True(Host.RunUntil(() => s.hintpoint.activeSelf, 10));
        Host.Tap("Robot");
        foreach (var letter in s.DrowLetters)
        {
            Assert.True(Host.RunUntil(() => letter.b_Drow, 60));
            Trace(letter.path);
        }
        Assert.True(Host.RunUntil(() => s.NextButton.gameObject.activeSelf, 10));
        Host.Tap(s.NextButton.gameObject);
    }

    /// <summary>
    /// A box is on the belt when its local x lies strictly between -1.6 and 6.9: a box waiting at x
    /// 8 is off it, one at x 5 is on it.
    /// </summary>
    static bool OnBelt(ElrivexBox331 box) => box.transform.localPosition.x > -1.6f && box.transform.localPosition.x < 6.9f;

    static ElrivexBox331 Box(string letter, GameObject belt, bool gunPart)
    {
        // Every box starts at local (8, 0.5) under the belt, and its target below is that same
        // point.
        var go = Target("box_" + letter, belt, new Vector3(8, 0.5f, 0));
        go.AddComponent<Animator>().enabled = false;
        var box = go.AddComponent<ElrivexBox331>();
        box.curSt = ElrivexBox331.boxSt.Show;
        box.speed = 2;
        box.target = new Vector3(8, 0.5f, 0);
        box.boxRender = go.GetComponent<SpriteRenderer>();
        (box.boxSpritOpening, box.boxSpritClosing) = (Sprite("open"), Sprite("closed"));
        box.boxMask = R("mask", go).gameObject;
        box.boxMask.SetActive(false);
        box.Letter = R("letter", go);
        // Only the g, k and h boxes get a hidden gun part, named gun_ plus the letter.
        if (gunPart)
        {
            box.gunComponent = R("gun_" + letter, go).gameObject;
            box.gunComponent.SetActive(false);
        }
        (box.Erroraudio, box.CurClip, box.boxbombaudio) = (Clip("error"), Clip("box_" + letter), Clip("bomb"));
        return box;
    }

    static elrivexDrowLetter331 Letter331(string name, elrivex_Scene331 s, int i)
    {
        var d = Add<elrivexDrowLetter331>(name, null, new Vector3(0, 1, 0));
        d.manager = s;
        // Destinations fall at x -4, 0 and 4 for i = 0, 1 and 2.
        d.destpos = new Vector3(-4 + 4 * i, 3.5f, 0);
        d.gameObject.AddComponent<Animator>().enabled = false;
        d.gameObject.AddComponent<AudioSource>().clip = Clip(name);
        d.fullLetter = Add<Animator>("full", d.gameObject);
        d.fullLetter.enabled = false;
        d.path = Stroke(d.gameObject);
        // Index 3 is the last of Stroke's four path points.
        d.GuaidianIndexs = new[] { 3 };
        d.Pens = new[] { Pen(d.gameObject) };
        return d;
    }

    // ---- Layout kit for lesson 3 ----


    static SpriteRenderer R(string name, GameObject parent) => Add<SpriteRenderer>(name, parent);

    /// <summary>
    /// Four clips per name: "ai" gives ai1, ai2, ai3 and ai4.
    /// </summary>
    static AudioClip[] Tones(string name) => Enumerable.Range(1, 4).Select(t => Clip(name + t)).ToArray();

    /// <summary>
    /// Lays n points at y 4, starting at x and spaced by step; Points("to_ai", 3) gives x 0, 1 and
    /// 2.
    /// </summary>
    static Transform[] Points(string name, int n, float x = 0, float step = 1) =>
        Enumerable.Range(0, n).Select(i => Obj(name + i, null, new Vector3(x + step * i, 4, 0)).transform).ToArray();

    /// <summary>Pinyin prefabs: a sprite that says its own name.</summary>
    static GameObject[] Pinyin(GameObject holder, params string[] names) => names.Select(n =>
    {
        // One string names both the object and its clip, so a heard sound name also finds the
        // object that played it.
        var p = Obj(n, holder);
        p.AddComponent<SpriteRenderer>();
        p.AddComponent<AudioSource>().clip = Clip(n);
        return p;
    }).ToArray();

    /// <summary>The back and skip buttons, the dog and the tappable robot, for the scene's fields of those names.</summary>
    static void People(MonoBehaviour scene)
    {
        // Fields are looked up by name on the scene's runtime type, so one helper serves any scene
        // class. A back field named ButtonBack or buttonBack is required: otherwise GetField
        // returns null and the SetValue call throws.
        var t = scene.GetType();
        var back = Add<elrivexButtonBack>("ButtonBack");
        back.gameObject.AddComponent<Button>();
        (t.GetField("ButtonBack") ?? t.GetField("buttonBack")).SetValue(scene, back);
        // The skip button, dog and robot are created only when the scene declares the matching
        // field.
        if (t.GetField("ButtonSkip") is { } skipField)
        {
            var skip = Add<ElrivexButtonSkip>("ButtonSkip");
            skip.gameObject.AddComponent<Button>();
            skip.gameObject.AddComponent<Image>();
            skip.gameObject.AddComponent<Animator>().enabled = false;
            skipField.SetValue(scene, skip);
        }
        if (t.GetField("dog") is { } dogField)
        {
            var dog = Add<Dog>("Dog", null, new Vector3(6, -3, 0));
            dog.gameObject.AddComponent<Animator>().enabled = false;
            (dog.DogArmature_4fen3, dog.DogArmature_b, dog.DogArmature_c, dog.DogArmature_z, dog.DogArmature_cRun) =
                (Armature("4fen3", dog.gameObject), Armature("b", dog.gameObject), Armature("c", dog.gameObject), Armature("z", dog.gameObject), Armature("cRun", dog.gameObject));
            dogField.SetValue(scene, dog);
        }
        if (t.GetField("robot") is { } robotField)
        {
            // Named Robot, the name the tests tap.
            var robot = Target("Robot", null, new Vector3(-6, -3, 0));
            robot.AddComponent<AudioSource>();
            robot.AddComponent<Animator>().enabled = false;
            Armature("armature", robot);
            robotField.SetValue(scene, robot.AddComponent<Robot>());
        }
    }

    static elrivexDrowLetter311 Letter311(string name, elrivex_Scene311 s)
    {
        // Each letter is built at x 12, away from its destination at (0, 1).
        var d = Add<elrivexDrowLetter311>(name, null, new Vector3(12, 1, 0));
        d.manager = s;
        d.destpos = new Vector2(0, 1);
        d.gameObject.AddComponent<AudioSource>();
        d.path = Stroke(d.gameObject);
        d.GuaidianIndexs = new[] { 3 };
        d.Pens = new[] { Pen(d.gameObject) };
        d.tone = R("tone", d.gameObject);
        d.fullLetters = new[] { Obj("full", d.gameObject) };
        d.fullLetters[0].SetActive(false);
        d.WhiteLetters = new[] { Obj("white", d.gameObject) };
        d.tem = Obj("tem", d.gameObject);
        // Four tone sprites and four clips named after the letter, e.g. ui1 to ui4 for ui.
        d.letterTones = Sprites(name, 4);
        d.letterToneClips = Tones(name);
        return d;
    }

    /// <summary>A letter of one straight stroke: four path points half a unit apart, a horizontal line.</summary>
    static Transform[] Stroke(GameObject letter) =>
        Enumerable.Range(0, 4).Select(i => Obj("path" + i, letter, new Vector3(-0.75f + 0.5f * i, 0, 0)).transform).ToArray();

    /// <summary>Runs until a new sound that fits is heard, and on past its end; returns its name.</summary>
    static string Heard(Func<string, bool> fits, float maxSeconds = 30)
    {
        // Sounds logged before the call are skipped, so an earlier sound with the same name cannot
        // satisfy the wait.
        int before = Host.Sounds.Count;
        string heard = null;
        // heard is assigned inside the predicate. FirstOrDefault returns the earliest fitting new
        // sound, so if ai and then ei both arrive before a check, ai is returned.
        Assert.True(Host.RunUntil(() => (heard = Host.Sounds.Skip(before).FirstOrDefault(fits)) != null, maxSeconds), "nothing heard");
        Host.Run(0.6f);
        return heard;
    }

    /// <summary>The next scene is loaded, and LevelLock[n] is set and saved.</summary>
    static void Reached(string scene, ushort lockN)
    {
        Reaches(scene, 30);
        // Both the live PermanentData flag and the copy returned by Saved must hold the lock.
        Assert.True(elrivexGameManager.getInstance().PermanentData.LevelLock[lockN]);
        var saved = Saved();
        Assert.True(saved.LevelLock[lockN]);
    }
}
