/*
 * Plays the second half of lesson one through a hosted game loop. Each test loads a scene and
 * builds, inside Host.Lay, the objects that the scene's manager reads from its fields. It then
 * drives the scene with taps, drags and traced paths, and checks which scene loads next and what
 * was saved. The scenes' own scripts do the work; the tests only feed input and watch Host.Sounds,
 * active flags and Saved(). The constructor clears elrivex_Scene152.b_missile, a static that links
 * scenes 152 and 153, so a value left by one test cannot leak into the next. NextSaid reads the
 * voiced answer, and Syllable builds the 153 prefabs.
 */
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Lesson 1, second half: 132 tracing → 140 repeat-after-me → 151 bubbles, gun, stones → 152 →
/// 153 syllable shooting → 152 closing → elrivex_Select. Voices the player must answer are blank
/// clips named "say X", so a test hears X as the player would.
/// </summary>
public class Lesson1BTests : LessonTest
{
    // Static in the game, so it outlives a test: each test starts where a fresh run would.
    public Lesson1BTests() { elrivex_Scene152.b_missile = false; }

    /// <summary>
    /// The hint point shows first. Each round then taps a letter, waits for the board to turn,
    /// traces that letter's three points and waits for the hint again. The test passes only if all
    /// three letters end with b_isRight set and level 132 is saved.
    /// </summary>
    [Fact]
    public void Scene132_TracingTheThreeLettersThenTheHintAboveTheRobotLeadsTo140()
    {
        Host.LoadScene("elrivex_Scene132");
        elrivex_Scene132 s = null;
        // One three-point path per letter, held outside Lay so the test can trace them after the
        // layout is built.
        var paths = new Transform[3][];
        Host.Lay(() =>
        {
            Camera();
            s = Add<elrivex_Scene132>("Manager");
            Clips(s);
            (s.robot, s.dog) = (MakeRobot(new Vector3(-4.93f, -2.2f, 0)), MakeDog(new Vector3(-2.26f, -2.27f, 0)));
            (s.buttonBack, s.buttonSkip) = (Back(), Skip());
            s.hintpoint = Target("hintPoint");
            s.hintpoint.GetComponent<BoxCollider2D>().enabled = false; // enabled by the script once all letters are done
            s.hintpoint.SetActive(false);
            // The tracing board: a press on it starts and ends a stroke.
            var board = Target("View2", null, new Vector3(2, 1.5f, 0));
            // With no offset, a 6 by 4 collider around the board at (2, 1.5) spans x -1 to 5 and y
            // -0.5 to 3.5, so every path point (x 0.5 to 2.1, y 0.5 to 2.5) lands on the board.
            board.GetComponent<BoxCollider2D>().size = new Vector2(6, 4);
            s.view2Anima = board.AddComponent<Animator>();
            s.ShowLetter = Add<SpriteRenderer>("ShowLetter", board);
            s.LineLetter = Add<SpriteRenderer>("LineLetter", board);
            // Only one pen is laid, and the three letters share it.
            s.Pens = new[] { Pen() };
            string[] aoe = { "a", "o", "e" };
            s.Letters = new GameObject[3];
            s.orderNum = new GameObject[3];
            s.pyStonedestpos = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                // Letters sit at x -1, 1.5 and 4 along y -4, well below the board's area.
                var letter = s.Letters[i] = Target("Letter_" + aoe[i], null, new Vector3(-1 + 2.5f * i, -4, 0));
                var l = letter.AddComponent<elrivex_LetterAOE>();
                l.cur_sprite = letter.GetComponent<SpriteRenderer>();
                (l.letterSprite, l.fullletterSprite, l.lineLetterSprite) = (Sprite(aoe[i]), Sprite(aoe[i] + "_full"), Sprite(aoe[i] + "_line"));
                Add<SpriteRenderer>("Stone_" + aoe[i], letter);
                s.orderNum[i] = Obj("Order" + i, board);
                s.orderNum[i].SetActive(false);
                // Stone destinations stack down at x 6: (6, -1), (6, -2), (6, -3).
                s.pyStonedestpos[i] = Obj("StoneDest" + i, null, new Vector3(6, -1 - i, 0)).transform;
                // Three points 0.8 apart, across the board.
                paths[i] = Enumerable.Range(0, 3).Select(k => Obj(aoe[i] + k, null, new Vector3(0.5f + 0.8f * k, 2.5f - i, 0)).transform).ToArray();
            }
            (s.path_a, s.path_o, s.path_e) = (paths[0], paths[1], paths[2]);
        });

        // Each later wait for the hint marks the end of one letter's round, so the same condition
        // is reused inside the loop.
        Assert.True(Host.RunUntil(() => s.hintpoint.activeSelf, 10));
        for (int i = 0; i < 3; i++)
        {
            Host.Tap(s.Letters[i]);
            Host.Run(1.1f); // the board turns to the letter
            Trace(paths[i]);
            Assert.True(Host.RunUntil(() => s.hintpoint.activeSelf, 20));
        }
        // b_isRight is read off each letter's own component, so the order in which they finished
        // does not matter.
        Assert.All(s.Letters, l => Assert.True(l.GetComponent<elrivex_LetterAOE>().b_isRight));

        // Scene is checked with no further run, so the load has to follow from the tap itself.
        Host.Tap("hintPoint");
        Assert.Equal("elrivex_Scene140", Scene);
        Assert.True(Saved().LevelLock[132]);
        NoErrors();
    }

    [Fact]
    public void Scene140_FourLettersRepeatedThenNextLeadsTo151()
    {
        Host.LoadScene("elrivex_Scene140");
        elrivex_Scene140 s = null;
        Host.Lay(() =>
        {
            Camera();
            s = Add<elrivex_Scene140>("Manager");
            // robotVoices and bpmf are parallel arrays over the same four letters: index 0 holds
            // "robot b" and "b", and so on.
            s.robotVoices = "bpmf".Select(c => Clip("robot " + c)).ToArray();
            s.bpmf = "bpmf".Select(c => Clip(c.ToString())).ToArray();
            Clips(s);
            (s.buttonBack, s.buttonSkip) = (Back(), Skip());
            s.NextAndReplay2 = Obj("NextAndReplay2");
            s.nextButton2 = Add<Button>("Next", s.NextAndReplay2);
            s.replayButton2 = Add<Button>("Replay", s.NextAndReplay2);
            s.NextAndReplay2.SetActive(false);
            s.letters = Enumerable.Range(0, 5).Select(i => Obj("Letter" + i)).ToArray();
            foreach (var l in s.letters) l.SetActive(false);
            var mic = Obj("MicroPhone");
            mic.AddComponent<AudioSource>();
            s.m_microphone = mic.AddComponent<elrivexMicroPhone>();
            mic.SetActive(false);
        });

        // The whole say, record and play-back sequence gets up to 40 seconds of game time before
        // the Next/Replay panel appears.
        Assert.True(Host.RunUntil(() => s.NextAndReplay2.activeSelf, 40));
        // Each letter is said before its recording, then all four are played back.
        Assert.Equal("bpmfbpmf", string.Concat(Host.Sounds.Where(n => n.Length == 1)));

        Host.Tap(s.nextButton2.gameObject);
        Assert.Equal("elrivex_Scene151", Scene);
        Assert.True(Saved().LevelLock[140]);
        NoErrors();
    }

    [Fact]
    public void Scene151_BubblesGunPartsAndStonesThenNextLeadsTo152()
    {
        Host.LoadScene("elrivex_Scene151");
        elrivex_Scene151 s = null;
        // The five gun parts are kept here for the drag step after layout.
        GameObject[] parts = new GameObject[5];
        Host.Lay(() =>
        {
            Camera();
            s = Add<elrivex_Scene151>("Manager");
            // Five robot clips cover four bubbles, so "f" is asked for twice. The "say " prefix is
            // what NextSaid looks for.
            s.robotClips = "b f m f p".Split(' ').Select(n => Clip("say " + n)).ToArray();
            // The last character of each syllable names a stone: "bo" leads to stone_o and "fa" to
            // stone_a.
            s.dogClips = "bo po mo fo fa".Split(' ').Select(n => Clip("say " + n)).ToArray();
            Clips(s);
            (s.robot, s.dog) = (MakeRobot(new Vector3(-3.97f, -2.91f, 0)), MakeDog(new Vector3(-2.73f, -3.63f, 0)));
            (s.buttonBack, s.buttonSkip) = (Back(), Skip());
            // Bubbles carry their letter as their first child, which the script reads as the name.
            s.bubbles = new GameObject[4];
            s.bubbleAnimation = new Animator[4];
            for (int i = 0; i < 4; i++)
            {
                var bubble = s.bubbles[i] = Target("bubble" + i, null, new Vector3(-1 + 2 * i, 2, 0));
                bubble.AddComponent<elrivex_bubble>().manager = s;
                // The child's name is the letter itself, e.g. "b" for bubble0.
                Add<SpriteRenderer>("bpmf".Substring(i, 1), bubble).sprite = Sprite("bpmf".Substring(i, 1));
                s.bubbleAnimation[i] = bubble.AddComponent<Animator>();
                s.bubbleAnimation[i].enabled = false;
                bubble.SetActive(false);
            }
            var prefabs = Obj("Prefabs");
            // Parts hang under an inactive holder, so they stay out of play until used.
            prefabs.SetActive(false);
            s.gunPrefabs = Enumerable.Range(0, 5).Select(i => Add<GunPrefab>("part" + i, prefabs).gameObject).ToArray();
            foreach (var p in s.gunPrefabs) p.AddComponent<SpriteRenderer>();
            // The second view: gun parts to drop on the gun's shadow, the stones, the energy bar.
            var view2 = Obj("View2");
            s.view2Anima = view2.AddComponent<Animator>();
            s.view2Anima.enabled = false;
            s.gunShandow = Obj("GunShadow", view2, new Vector3(3, 0, 0));
            s.gunShandow.AddComponent<SpriteRenderer>();
            s.gunShandow.AddComponent<Animator>().enabled = false;
            s.gundestPos = new Transform[5];
            for (int i = 0; i < 5; i++)
            {
                // With the shadow at (3, 0), the slots run from (2, -1) to (4, -1), 0.5 apart.
                // They share the names gun0 to gun4 with the parts laid at y 3.5.
                s.gundestPos[i] = Obj("gun" + i, s.gunShandow, new Vector3(-1 + 0.5f * i, -1, 0)).transform;
                parts[i] = Target("gun" + i, view2, new Vector3(-6 + 1.5f * i, 3.5f, 0));
            }
            s.GunLetter = Add<elrivexShowLetter>("GunLetter", s.gunShandow);
            s.GunLetter.firstSR = s.GunLetter.gameObject.AddComponent<SpriteRenderer>();
            s.GunLetter.secondSR = Add<SpriteRenderer>("Answer", s.GunLetter.gameObject);
            s.GunLetter.bulleletters = "bo po mo fo fa".Split(' ').Select(n => Sprite(n)).ToArray();
            s.GunLetter.yellowletters = "bo po mo fo fa".Split(' ').Select(n => Sprite(n + "_yellow")).ToArray();
            // The same bar is given to the scene and to GunLetter, so both act on one bar.
            s.energyBar = s.GunLetter.bar = Add<elrivex_Energybar>("EnergyBar", view2);
            s.energyBar.bar = Add<Image>("Bar", s.energyBar.gameObject);
            s.energyBar.bar.fillAmount = 0;
            s.energyBar.Effect = Obj("Effect", s.energyBar.gameObject);
            s.energyBar.Effect.SetActive(false);
            s.energyBar.SetActive(false);
            s.StoneAOE = Add<Animator>("StoneAOE", view2);
            s.StoneAOE.enabled = false;
            s.stonePoss = Enumerable.Range(0, 3).Select(i => Obj("StonePos" + i, s.StoneAOE.gameObject, new Vector3(-2 + 1.5f * i, -0.5f, 0)).transform).ToArray();
            // The stones are named stone_a, stone_o and stone_e; the question step finds them by
            // the last letter of the dog's syllable.
            for (int i = 0; i < 3; i++) Target("stone_" + "aoe"[i], s.stonePoss[i].gameObject);
            s.NextSceneButton = Add<Button>("NextSceneButton");
            s.NextSceneButton.gameObject.SetActive(false);
            view2.SetActive(false);
        });

        // Five rounds: the robot says a letter, the player taps the bubble holding it.
        for (int round = 0; round < 5; round++)
        {
            // The 1.4 s wait after the clip lets the bubbles accept a tap before it comes.
            string said = NextSaid(1.4f);
            // First throws if no bubble's m_name matches, which fails the test.
            Host.Tap(s.bubbles.First(b => b.GetComponent<elrivex_bubble>().m_name == said));
        }
        Assert.True(Host.RunUntil(() => s.view2Anima.gameObject.activeSelf, 5));
        for (int i = 0; i < 5; i++) Host.Drag(parts[i], s.gundestPos[i].position);
        // A part counts as placed once its parent is a slot, and that slot's parent is the shadow.
        Assert.All(parts, p => Assert.Equal(s.gunShandow.transform, p.transform.parent.parent));

        // Five questions: the dog says a syllable, the player drops the stone with its vowel on the gun.
        for (int round = 0; round < 5; round++)
        {
            string said = NextSaid(0.6f);
            // said.Last() is a char, so "fa" gives "stone_a". The drop point is GunLetter's
            // position, taken as a Vector2.
            Host.Drag(GameObject.Find("stone_" + said.Last()), (Vector2)s.GunLetter.transform.position);
        }
        Assert.True(Host.RunUntil(() => s.NextSceneButton.gameObject.activeSelf, 30));

        Host.Tap(s.NextSceneButton.gameObject);
        // Unlike 140, the load is not checked right after the tap but after 0.6 s more of running.
        Host.Run(0.6f);
        Assert.Equal("elrivex_Scene152", Scene);
        Assert.True(Saved().LevelLock[151]);
        NoErrors();
    }

    [Fact]
    public void Scene152_OpeningDialogueThenTappingTheMissileLeadsTo153()
    {
        Host.LoadScene("elrivex_Scene152");
        var s = Lay152();
        Assert.True(Host.RunUntil(() => s.hintpoint.activeSelf, 10));
        // The missile is found by its name "missile", as laid in Lay152.
        Host.Tap("missile");
        Assert.Equal("elrivex_Scene153", Scene);
        NoErrors();
    }

    [Fact]
    public void Scene152_ClosingAfter153ReturnsToTheLessonMenu()
    {
        elrivex_Scene152.b_missile = true; // as 153 leaves it
        Host.LoadScene("elrivex_Scene152");
        Lay152();
        Reaches("elrivex_Select", 5);
        // The closing run of 152 resets the flag on its way to the menu.
        Assert.False(elrivex_Scene152.b_missile);
    }

    [Fact]
    public void Scene153_FiveSyllablesShotThenTheDraggedMissileEndsTheLesson()
    {
        // LsceneName is keyed by lesson character. The entry is set to 153 here, and the end of
        // the test checks that it is moved to 111.
        elrivexGameManager.getInstance().PermanentData.LsceneName['1'] = "elrivex_Scene153"; // resumed here
        Host.LoadScene("elrivex_Scene153");
        elrivex_Scene153 s = null;
        Host.Lay(() =>
        {
            Camera();
            s = Add<elrivex_Scene153>("Manager");
            Clips(s);
            s.ButtonBack = Back();
            var prefabs = Obj("Prefabs");
            prefabs.SetActive(false);
            // Each prefab carries four tone clips, "say ba1" to "say ba4" for "ba".
            s.pinyinPrefabs = new[] { "ba", "po", "me", "fo", "mu" }.Select(n => Syllable(n, prefabs)).ToArray();
            s.pinyinCreatPos = Enumerable.Range(0, 5).Select(i => Obj("Pos" + i, null, new Vector3(-4 + 2 * i, 3, 0)).transform).ToArray();
            s.gun = Obj("Gun", null, new Vector3(0.5f, -3, 0));
            var laser = Obj("Laser", s.gun);
            laser.AddComponent<Animator>().enabled = false;
            laser.AddComponent<AudioSource>();
            s.LaserBullet = laser.AddComponent<elrivexLaserBullet>();
            s.missile = Target("missile", null, new Vector3(-6, 1, 0));
            s.missile.GetComponent<BoxCollider2D>().enabled = false;
            s.missile.AddComponent<Animator>().enabled = false;
            s.missile.AddComponent<elrivex_IParabolicTo>();
            s.missileParticle = Add<ParticleSystem>("MissileFire", s.missile);
            s.handpoint = Add<OperationTip>("HandPoint");
            // Four hidden ArrowTone children, numbered 1 to 4.
            for (int t = 1; t <= 4; t++) Obj("ArrowTone" + t, s.handpoint.gameObject).SetActive(false);
        });

        // Five rounds: a syllable with its tone is said, the player taps it ("ba3" is ba, tone 3).
        for (int round = 0; round < 5; round++) Host.Tap(GameObject.Find(NextSaid(1.5f)));
        // The missile's collider being switched on marks the end of the five rounds.
        Assert.True(Host.RunUntil(() => s.missile.GetComponent<BoxCollider2D>().enabled, 20));
        // No fire is emitted before the drag.
        Assert.Equal(0, s.missileParticle.emission.rateOverTime.constant);

        // Dragging three units straight up from where the missile stands.
        Host.Drag(s.missile, s.missile.transform.position + new Vector3(0, 3, 0));
        Reaches("elrivex_Scene152", 5);
        // 153 sets the flag that the 152 closing test starts from.
        Assert.True(elrivex_Scene152.b_missile);
        Assert.Equal("elrivex_Scene111", Saved().LsceneName['1']);
    }

    // ---- layout and driving helpers ----

    static elrivex_Scene152 Lay152()
    {
        // Layout used by both 152 tests. hintpoint is a child of missile, so it sits at the
        // missile's position.
        elrivex_Scene152 s = null;
        Host.Lay(() =>
        {
            Camera();
            s = Add<elrivex_Scene152>("Manager");
            Clips(s);
            (s.robot, s.dog) = (MakeRobot(new Vector3(-3, -3, 0)), MakeDog(new Vector3(3, -3, 0)));
            (s.buttonBack, s.buttonSkip) = (Back(), Skip());
            s.missile = Target("missile", null, new Vector3(0.5f, 0.5f, 0));
            s.hintpoint = Obj("hintPoint", s.missile);
            s.hintpoint.SetActive(false);
        });
        return s;
    }

    /// <summary>A syllable prefab: tone mark child, one "say NAMEt" clip per tone.</summary>
    static GameObject Syllable(string name, GameObject holder)
    {
        // Clip names run "say NAME1" to "say NAME4", index by index with the four tone sprites.
        var go = Target(name, holder);
        var p = go.AddComponent<elrivex_Pinyin>();
        p.tone = Add<SpriteRenderer>("tone", go);
        p.toneSprites = Enumerable.Range(1, 4).Select(t => Sprite("tone" + t)).ToArray();
        p.toneAudios = Enumerable.Range(1, 4).Select(t => Clip("say " + name + t)).ToArray();
        p.toneIDList = new[] { 1, 2, 3, 4 };
        return go;
    }

    /// <summary>Runs until the next "say X" clip plays, then on for the given time (input opens); gives X.</summary>
    static string NextSaid(float then)
    {
        // Only sounds after this mark count, so a "say" clip from an earlier round is not read
        // again.
        int mark = Host.Sounds.Count;
        // Fails the test if no new "say" clip plays within 30 seconds.
        Assert.True(Host.RunUntil(() => Host.Sounds.Skip(mark).Any(n => n.StartsWith("say ")), 30));
        string said = Host.Sounds.Skip(mark).First(n => n.StartsWith("say "));
        Host.Run(then);
        // Substring(4) drops the "say " prefix: "say ba3" gives "ba3".
        return said.Substring(4);
    }
}
