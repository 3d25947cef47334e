/*
 * Lays out the bonus shooter scene in code: inactive prefabs for fighters, bosses, bullets, beams,
 * items and effects, plus the player's plane, the health bar, the record panel and the scene root.
 * The tests then play it by holding a pointer on the plane and steering it with Fly. Dodge picks
 * spots away from predicted bullets, the lowest hittable enemy sets the firing line, and Crossing
 * predicts where a diving fighter will meet the plane's line. The tests cover scoring, the boss,
 * the shield, the bomb, restarting, keeping the best score and the countdown timer.
 */
using System;
using System.Linq;
using FireFangFighter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The bonus shooter, elrivex_Scene444: the plane, the pooled enemies, bosses, bullets, items and
/// effects, and the record panel, laid out as FireFangFighter's scripts expect.
/// </summary>
public class ShooterTests : GameTest
{
    // ---- layout ----

    /// <summary>Prefabs sit under an inactive holder: they never run, their clones do.</summary>
    static GameObject prefabs;

    /// <summary>
    /// Requires the prefabs holder to be set first, because every part is parented under it and so
    /// stays inactive. Each part gets the given tag, a blank sprite and a Rigidbody2D.
    /// </summary>
    static GameObject Prefab(string name, string tag)
    {
        var go = Obj(name, prefabs);
        go.tag = tag;
        go.AddComponent<SpriteRenderer>().sprite = Sprite(name);
        go.AddComponent<Rigidbody2D>();
        return go;
    }

    /// <summary>
    /// ParticelBase is pointed at the particle system on the same object and given a deleteTime of
    /// 0.5 s.
    /// </summary>
    static GameObject Effect(string name)
    {
        var go = Obj(name, prefabs);
        var p = go.AddComponent<ParticelBase>();
        p.curparticle = go.AddComponent<ParticleSystem>();
        p.deleteTime = 0.5f;
        return go;
    }

    static T Bullet<T>(string name, string tag, float size = 0.2f) where T : BulletBase
    {
        var go = Prefab(name, tag);
        // The trigger box is a square of side size. With the default 0.2, BulletHead sits 0.1
        // above the bullet's centre.
        go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        var b = go.AddComponent<T>();
        b.ATK = 1;
        b.BulletHead = Obj("head", go, new Vector3(0, size / 2, 0)).transform;
        return b;
    }

    /// <summary>A boss's beam: a long polygon, live while its Animator's clip plays.</summary>
    static GameObject Beam(string name)
    {
        var go = Prefab(name, "enemybullet");
        var c = go.AddComponent<PolygonCollider2D>();
        // The beam is 0.4 wide and runs 4 units down from its origin. Its collider and Animator
        // start disabled, and its BulletHead is its own transform.
        c.points = new[] { new Vector2(-0.2f, -4), new Vector2(0.2f, -4), new Vector2(0.2f, 0), new Vector2(-0.2f, 0) };
        c.isTrigger = true;
        c.enabled = false;
        go.AddComponent<Animator>().enabled = false;
        var b = go.AddComponent<enemyBulletMove3>();
        b.ATK = 1;
        b.BulletHead = go.transform;
        return go;
    }

    static T Item<T>(string name, string tag) where T : ItemBase
    {
        var go = Prefab(name, tag);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Hulls start disabled. The tests read an enabled hull as the plane having finished flying in,
    /// or as an enemy being able to be hit.
    /// </summary>
    static PolygonCollider2D Hull(GameObject go)
    {
        var c = go.AddComponent<PolygonCollider2D>();
        c.isTrigger = true;
        c.enabled = false;
        return c;
    }

    static void Drops(FighterBase f, GameObject[] bulletItems, GameObject protect, GameObject life, GameObject boom)
    {
        // Every fighter and boss shares the same drop prefabs.
        f.BulletItems = bulletItems; f.protectItem = protect; f.LifeItem = life; f.BoomItem = boom;
    }

    static BulletTrajectory Trajectory(GameObject boss, string name)
    {
        // Each trajectory is a child with an Animator and a SpriteRenderer, and trajectoryRender
        // points at that renderer.
        var t = Obj(name, boss);
        t.AddComponent<Animator>();
        var r = t.AddComponent<SpriteRenderer>();
        var bt = t.AddComponent<BulletTrajectory>();
        bt.trajectoryRender = r;
        return bt;
    }

    static Transform BloodBar(GameObject boss)
    {
        // The bar sits inside a background one unit above the boss. Only the inner bar is
        // returned.
        var bg = Obj("bloodBg", boss, new Vector3(0, 1, 0));
        return Obj("blood", bg).transform;
    }

    /// <summary>Lays out elrivex_Scene444 and returns its root.</summary>
    static Elrivex_Scene444 Scene444()
    {
        // The scene is loaded first, so elrivex_Scene444 is the active scene while its objects are
        // laid.
        Host.LoadScene("elrivex_Scene444");
        Elrivex_Scene444 scene = null;
        Host.Lay(() =>
        {
            Camera();
            prefabs = Obj("Prefabs");
            // The holder is made inactive before any prefab is added, so no prefab script ever
            // runs.
            prefabs.SetActive(false);

            GameObject enemyExplode = Effect("EnemyExplode"), fighterExplode = Effect("FighterExplode"),
                       coverParticle = Effect("CoverParticle"), airExplode = Effect("bulletAirExplode");

            // The item names match two of the player's bullet prefabs, fightBullet1 and
            // fightBullet3, which are built further down.
            var bulletItems = new[] { "fightBullet1", "fightBullet3" }
                .Select(n => { var i = Item<ItemBullet>("Item" + n, "ItemBullet"); i._name = n; return i.gameObject; }).ToArray();
            GameObject protect = Item<ItemDefense>("ItemProtect", "ItemProtect").gameObject,
                       life = Item<ItemReply>("ItemLife", "ItemLife").gameObject,
                       boom = Item<ItemBoom>("ItemBoom", "ItemBoom").gameObject;

            var enemyBullet1 = Bullet<enemyBulletMove1>("enemyBullet1", "enemybullet").gameObject;
            var enemyBullet2 = Bullet<enemyBulletMove2>("enemyBullet2", "enemybullet").gameObject;
            var enemyBullet4 = Bullet<enemyBulletMove4>("enemyBullet4", "enemybullet").gameObject;
            // One beam prefab serves both bosses: it is the small boss's bullet and the big boss's
            // bullet3.
            GameObject beam = Beam("enemyBullet3");

            var e1 = Prefab("EnemyFighter1", "enemy");
            Hull(e1);
            var f1 = e1.AddComponent<EnemyFighter1>();
            f1.PyPrefabs = new[] { Obj("py_a", prefabs), Obj("py_o", prefabs) };
            f1.bullet = enemyBullet1;
            f1.creatpy = Obj("creatpy", e1).transform;
            // Enemies fire from 0.6 below their centre.
            f1.creatbullet = Obj("creatbullet", e1, new Vector3(0, -0.6f, 0)).transform;
            f1.EnemyExplode = enemyExplode; f1.bulletAirExplode = airExplode;
            Drops(f1, bulletItems, protect, life, boom);

            var e2 = Prefab("EnemyFighter2", "enemy");
            Hull(e2);
            var f2 = e2.AddComponent<EnemyFighter2>();
            f2.bullet = enemyBullet2;
            f2.creatbullet = Obj("creatbullet", e2, new Vector3(0, -0.6f, 0)).transform;
            f2.EnemyExplode = enemyExplode; f2.bulletAirExplode = airExplode;
            Drops(f2, bulletItems, protect, life, boom);

            var bs = Prefab("EnemyFighterBoss_s", "enemy");
            // The bosses are scaled up, so their hulls and child points scale with them.
            bs.transform.localScale = new Vector3(2, 2, 1);
            Hull(bs);
            bs.AddComponent<AudioSource>().clip = Clip("war", 1);
            var boss_s = bs.AddComponent<EnemyFighterBoss_s>();
            boss_s.bullet = beam;
            boss_s.pos1 = Obj("pos1", bs, new Vector3(0, -0.5f, 0)).transform;
            boss_s.trajectory = Trajectory(bs, "trajectory");
            boss_s.bloodBar = BloodBar(bs);
            boss_s.EnemyExplode = enemyExplode; boss_s.bulletAirExplode = airExplode;
            // The small boss is given three stations along y 1.5: left, centre and right.
            boss_s.leftpos = new Vector3(-3, 1.5f, 0); boss_s.centerpos = new Vector3(0, 1.5f, 0); boss_s.rightpos = new Vector3(3, 1.5f, 0);
            Drops(boss_s, bulletItems, protect, life, boom);

            var bb = Prefab("EnemyFighterBoss_b", "enemy");
            bb.transform.localScale = new Vector3(3, 2, 1);
            Hull(bb);
            bb.AddComponent<AudioSource>().clip = Clip("war", 1);
            var boss_b = bb.AddComponent<EnemyFighterBoss_b>();
            boss_b.bullet3 = beam; boss_b.bullet4 = enemyBullet4;
            boss_b.pos1 = Obj("pos1", bb, new Vector3(-0.3f, -0.5f, 0)).transform;
            boss_b.pos2 = Obj("pos2", bb, new Vector3(0.3f, -0.5f, 0)).transform;
            boss_b.pos3 = Obj("pos3", bb, new Vector3(0, -0.5f, 0)).transform;
            boss_b.trajectory = new[] { Trajectory(bb, "trajectory1"), Trajectory(bb, "trajectory2") };
            boss_b.bloodBar = BloodBar(bb);
            boss_b.EnemyExplode = enemyExplode; boss_b.bulletAirExplode = airExplode;
            // There are eight move points, alternating x between -3 and 3, with y cycling through
            // 1.5, 2 and 2.5. For example, i=0 gives (-3, 1.5), i=1 gives (3, 2), i=2 gives (-3,
            // 2.5) and i=3 gives (3, 1.5).
            boss_b.MovePoss = Enumerable.Range(0, 8).Select(i => new Vector3(i % 2 == 0 ? -3 : 3, 1.5f + i % 3 * 0.5f, 0)).ToArray();
            Drops(boss_b, bulletItems, protect, life, boom);

            // The player's plane: flies in from below, dragged to move and fire.
            var bar = Obj("Troughbar");
            bar.AddComponent<Image>();
            var trough = bar.AddComponent<Troughbar>();
            trough.bar = bar.GetComponent<Image>();
            // The tests read this bar's fillAmount as the plane's health: 1 is full and 0 means
            // the plane is lost.
            bar.SetActive(false);

            // The plane starts below the view at y -5.4. ShootDownAnEnemy expects it to stop at
            // (0, -2.2).
            var plane = Obj("FighterPlayer", null, new Vector3(0, -5.4f, 0));
            plane.AddComponent<SpriteRenderer>();
            // The hull is a triangle with its nose 0.4 up and its wings 0.3 to each side at 0.4
            // down.
            Hull(plane).points = new[] { new Vector2(0, 0.4f), new Vector2(0.3f, -0.4f), new Vector2(-0.3f, -0.4f) };
            plane.AddComponent<Rigidbody2D>();
            plane.AddComponent<AudioSource>();
            var player = plane.AddComponent<FighterPlayer>();
            player.cover = Obj("cover", plane);
            player.cover.AddComponent<Animator>().enabled = false;
            player.Curfighter = Obj("fighter", plane);
            player.CurfighterAnima = player.Curfighter.AddComponent<Animator>();
            player.creatposC = Obj("creatposC", plane, new Vector3(0, 0.6f, 0)).transform;
            player.creatposL = Obj("creatposL", plane, new Vector3(-0.4f, 0.4f, 0)).transform;
            player.creatposR = Obj("creatposR", plane, new Vector3(0.4f, 0.4f, 0)).transform;
            // Six bullet prefabs, fightBullet1 to fightBullet6, all with speed 8.
            player.bulletPrefabs = Enumerable.Range(1, 6).Select(i =>
            {
                var b = Bullet<fightBulletMove>("fightBullet" + i, "fighterbullet", 0.2f);
                b.speed = 8;
                return b.gameObject;
            }).ToArray();
            // Clips fills each empty clip field, and each empty clip array with six clips named
            // from the field plus an index. This is where the "audioClip0" that the round test
            // listens for comes from.
            Clips(player, 0.5f, 6);
            player.troughbar = trough;
            player.EnemyExplode = enemyExplode; player.FighterExplode = fighterExplode;
            player.CoverParticle = coverParticle; player.bulletAirExplode = airExplode;

            // The record panel, shown when the plane is lost.
            var rec = Obj("Record");
            rec.AddComponent<Animator>().enabled = false;
            rec.AddComponent<AudioSource>();
            var record = rec.AddComponent<ElrivexRecord>();
            record.againButton = Obj("again", rec).AddComponent<Button>();
            record.nextButton = Obj("next", rec).AddComponent<Button>();
            record.HidScoreText = Add<Text>("hidScore", rec);
            record.CurScoreText = Add<Text>("curScore", rec);
            // The record's clip arrays stay empty, because arrayLength defaults to 0.
            Clips(record);

            scene = Add<Elrivex_Scene444>("Manager");
            scene.bg1 = Obj("bg1");
            // The second background starts 7.1 above the first.
            scene.bg2 = Obj("bg2", null, new Vector3(0, 7.1f, 0));
            scene.bg1.AddComponent<SpriteRenderer>();
            scene.bg2.AddComponent<SpriteRenderer>();
            scene.fighterPlayer = player;
            scene.enemyFight1 = e1; scene.enemyFight2 = e2;
            scene.enemyFightBoss_s = bs; scene.enemyFightBoss_b = bb;
            scene.Stars = new[] { Add<Star>("star1"), Add<Star>("star2") };
            scene.Stones = Enumerable.Range(1, 3).Select(i =>
            {
                // The stones start at y 8.
                var s = Obj("stone" + i, null, new Vector3(0, 8, 0));
                s.AddComponent<elrivexRoationSelf>();
                return s.AddComponent<ElrivexStoneMove>();
            }).ToArray();
            scene.Record = record;
            scene.CurScoreText = Add<Text>("score");
            scene.MaskError = Obj("MaskError");
            // The tests take the mask turning on as the boss warning.
            scene.MaskError.SetActive(false);
            Clips(scene);
        });
        return scene;
    }

    /// <summary>Holds the plane and steers it toward where() a step a frame, firing, until done(); then lets go.</summary>
    static bool Fly(FighterPlayer plane, Func<Vector3> where, Func<bool> done, float maxSeconds)
    {
        Vector3 pointer = plane.transform.position;
        Host.Press(pointer);
        // The loop counts game time in frame steps. At 0.02 s a frame, maxSeconds 10 allows 500
        // frames.
        for (float t = 0; t < maxSeconds && !done(); t += Host.FrameTime)
        {
            // The pointer moves at most 0.25 a frame toward where() plus the current
            // pointer-to-plane offset. Because the offset is kept, a plane that lags its pointer
            // still ends on the target. At 0.02 s a frame this is 12.5 units a second, the plane
            // speed Dodge predicts with.
            pointer = Vector3.MoveTowards(pointer, pointer + where() - plane.transform.position, 0.25f);
            Host.PointAt(pointer);
            Host.Frame();
        }
        Host.Release();
        // done() is read again after release, so the result reflects the last frame.
        return done();
    }

    /// <summary>Under the lowest enemy that can be hit, else the middle.</summary>
    static Vector3 UnderLowestEnemy(Elrivex_Scene444 scene) =>
        new Vector3(scene.EnemyList.Where(e => e.GetComponent<PolygonCollider2D>().enabled)
                         .OrderBy(e => e.transform.position.y).Select(e => e.transform.position.x).FirstOrDefault(), -2.2f, 0);

    /// <summary>
    /// The spot in the left lane, out of the enemies' dives, that the enemy bullets pass farthest
    /// from while the plane flies there and waits a second.
    /// </summary>
    static Vector3 Dodge(Elrivex_Scene444 scene)
    {
        Vector3 plane = scene.fighterPlayer.transform.position;
        // Only active bullets count, so bullets resting in the pool are ignored.
        var bullets = scene.EnemyBulletList.Where(b => b.activeSelf).Select(b => b.transform).ToList();
        // For each bullet, 50 samples at 0.02 s steps cover one second. Each bullet is predicted
        // along its rotated down axis at 3.5 units a second, and the plane toward p at 12.5. The
        // closest approach is capped at 1.5, so every spot at least that clear ties. With no
        // bullets, DefaultIfEmpty(9) makes every spot 1.5.
        float Clearance(Vector3 p) => Math.Min(1.5f, (from b in bullets from i in Enumerable.Range(0, 50)
            let t = i * 0.02f
            select (b.position + b.rotation * Vector3.down * 3.5f * t - Vector3.MoveTowards(plane, p, 12.5f * t)).magnitude).DefaultIfEmpty(9).Min());
        // There are ten candidates: two x values by five y values. Ties go to the spot nearest the
        // plane.
        return (from x in new[] { -5.5f, -4.6f } from y in new[] { -2.2f, -1.2f, -0.2f, 0.8f, 1.8f } select new Vector3(x, y, 0))
            .OrderByDescending(Clearance).ThenBy(p => (p - plane).magnitude).First();
    }

    static Animator Cover(FighterPlayer plane) => plane.cover.GetComponent<Animator>();

    /// <summary>Waits for the plane to fly in, then holds it and shoots until an enemy falls.</summary>
    static void ShootDownAnEnemy(Elrivex_Scene444 scene)
    {
        var plane = scene.fighterPlayer;
        // The plane has 5 s to fly in, and must then stand at the firing line, y -2.2, in the
        // middle.
        Assert.True(Host.RunUntil(() => plane.GetComponent<PolygonCollider2D>().enabled, 5));
        Assert.Equal(new Vector3(0, -2.2f, 0), plane.transform.position);
        // The plane is steered under the x of the lowest hittable enemy, or x 0 when none is
        // hittable, because FirstOrDefault then gives 0. It fires until the score rises, for at
        // most 10 s.
        Assert.True(Fly(plane, () => UnderLowestEnemy(scene), () => scene.CurScore > 0, 10));
    }

    /// <summary>Lets the plane sit still until the enemies shoot it down, then waits for the record's count-up.</summary>
    static void LoseThePlane(Elrivex_Scene444 scene)
    {
        // The hidden fighter sprite marks the plane as lost, and the round timer is expected to
        // have stopped by then.
        Assert.True(Host.RunUntil(() => !scene.fighterPlayer.Curfighter.activeSelf, 30));
        Assert.False(scene.b_palyingTime);
        // 1.5 s is left for the record panel to count up to the final score.
        Host.Run(1.5f);
        Assert.Equal(scene.CurScore.ToString(), scene.Record.CurScoreText.text);
    }

    [Fact]
    public void RoundShootsEnemiesMeetsTheBossAndKeepsTheRecordThenNextGoesToTheMenu()
    {
        var scene = Scene444();
        var plane = scene.fighterPlayer;
        ShootDownAnEnemy(scene);
        Host.Run(0.1f);
        // A single downed enemy is expected to give 2 points, shown in the score text.
        Assert.Equal(2, scene.CurScore);
        Assert.Equal("2", scene.CurScoreText.text);
        Assert.Contains("audioClip0", Host.Sounds);

        // Dodging in the left lane until the 40 s timer runs out: the small boss and its warning.
        Assert.True(Fly(plane, () => Dodge(scene), () => scene.MaskError.activeSelf || !plane.Curfighter.activeSelf, 45));
        Assert.True(scene.MaskError.activeSelf);
        Assert.Equal("EnemyFighterBoss_s(Clone)", scene.EnemyBossList.Single().name);

        // Flying into the boss costs health, but the boss stays to be fought.
        var boss = scene.EnemyBossList.Single();
        // The plane keeps dodging until the boss can be hit and has moved past x -2.5, toward the
        // plane's left lane.
        Assert.True(Fly(plane, () => Dodge(scene), () => boss.GetComponent<PolygonCollider2D>().enabled && boss.transform.position.x < -2.5f, 20));
        // A frame after the plane comes within 1.2 of the boss, both are still there and the boss
        // is the same object.
        Assert.True(Fly(plane, () => boss.transform.position, () => (plane.transform.position - boss.transform.position).magnitude < 1.2f, 5));
        Host.Frame();
        Assert.True(plane.Curfighter.activeSelf);
        Assert.True(boss.activeSelf);
        Assert.Equal(boss, scene.EnemyBossList.Single());

        LoseThePlane(scene);
        Assert.False(scene.MaskError.activeSelf);
        // Losing the plane leaves the health bar empty. The best score of 2 is both shown and
        // saved to the file that Saved() reads.
        Assert.Equal(0, plane.troughbar.bar.fillAmount);
        Assert.Equal("2", scene.Record.HidScoreText.text);
        Assert.Equal(2, Saved().hidScore);

        // Tapping next is expected to reach the menu scene within 2 s with no error logged.
        Host.Tap(scene.Record.nextButton.gameObject);
        Reaches("elrivex_Select", 2);
    }

    [Fact]
    public void ShieldTakesAHitInsteadOfHealth()
    {
        var scene = Scene444();
        var plane = scene.fighterPlayer;
        Assert.True(Host.RunUntil(() => plane.GetComponent<PolygonCollider2D>().enabled, 5));
        // A shield item, as a shot-down enemy drops it, falls onto the plane.
        var shield = scene.GetPool().GameObjectPoolGetInfo(scene.enemyFight1.GetComponent<EnemyFighter1>().protectItem);
        shield.transform.position = plane.transform.position;
        Host.Frame();
        // The item goes back to the pool. The shield animator turns on and the pickup sound plays.
        Assert.False(shield.activeSelf);
        Assert.True(Cover(plane).enabled);
        Assert.Contains("GetItemClip", Host.Sounds);

        // The cover animator's Exit trigger marks the shield wearing off. Health is full at that
        // point, and a later hit lowers it.
        Assert.True(Host.RunUntil(() => Host.Triggers(Cover(plane)).Contains("Exit"), 10));
        Host.Run(0.5f);
        Assert.Equal(1, plane.troughbar.bar.fillAmount);
        Assert.True(Host.RunUntil(() => plane.troughbar.bar.fillAmount < 1, 10));
        NoErrors();
    }

    /// <summary>Where a diving fighter will cross the plane's lowest line, from its move over one frame.</summary>
    static Vector3 Crossing(GameObject fighter)
    {
        // This advances one frame, so game time moves. For example, a = (0, 4) and b = (0.1, 3.9)
        // give 6.1 / 0.1 = 61 more frames to y -2.2, so x = 0.1 + 0.1·61 = 6.2.
        Vector3 a = fighter.transform.position;
        Host.Frame();
        Vector3 b = fighter.transform.position;
        return new Vector3(b.x + (b.x - a.x) * (b.y + 2.2f) / (a.y - b.y), -2.2f, 0);
    }

    [Fact]
    public void AFighterThatRamsTheShieldLeavesTheRoundSoABombDoesNotPoolItTwice()
    {
        var scene = Scene444();
        var plane = scene.fighterPlayer;
        var drops = scene.enemyFight1.GetComponent<EnemyFighter1>();
        Assert.True(Host.RunUntil(() => plane.GetComponent<PolygonCollider2D>().enabled, 5));
        // Three shield items, as shot-down enemies drop them, fall onto the plane one after another.
        for (int i = 0; i < 3; i++)
        {
            scene.GetPool().GameObjectPoolGetInfo(drops.protectItem).transform.position = plane.transform.position;
            Host.Run(0.04f);
        }

        // The shielded plane waits where the next fighter, not yet hittable, will cross its line.
        int spawned = scene.EnemyList.Count;
        Assert.True(Host.RunUntil(() => scene.EnemyList.Count > spawned, 2));
        // The newest spawn is the last in EnemyList, and it is taken before it can be hit.
        var rammer = scene.EnemyList.Last();
        var meet = Crossing(rammer);
        Assert.True(Fly(plane, () => meet, () => (plane.transform.position - meet).magnitude < 0.01f, 2));
        // The rammer's hull is still off, so the plane's shots cannot down it. Only ramming the
        // shield can remove it.
        Assert.False(rammer.GetComponent<PolygonCollider2D>().enabled);
        Assert.True(Host.RunUntil(() => !rammer.activeSelf, 6));
        // The rammer leaves near the meeting point and health stays full, so the shield took the
        // hit.
        Assert.Equal(rammer.transform.position.x, meet.x, 0.6f);
        Assert.Equal(1, plane.troughbar.bar.fillAmount);

        // A bomb falls onto the plane and clears the fighters.
        var bomb = scene.GetPool().GameObjectPoolGetInfo(drops.BoomItem);
        bomb.transform.position = plane.transform.position;
        Host.Frame();
        Assert.Empty(scene.EnemyList);
        Assert.True(Fly(plane, () => new Vector3(0, -2.2f, 0), () => Math.Abs(plane.transform.position.x) < 0.01f, 1));
        // The bomb also takes the shots: after it, no fighter starts its dive hittable and no
        // one bullet flies as two fighters' shots.
        Assert.False(Host.RunUntil(() => scene.EnemyList.Any(e => e.transform.position.y > 3.5f && e.GetComponent<PolygonCollider2D>().enabled)
            || scene.EnemyBulletList.Distinct().Count() < scene.EnemyBulletList.Count, 8));
        NoErrors();
    }

    [Fact]
    public void AgainReturnsEverythingToThePoolAndStartsANewRoundFromScoreZero()
    {
        var scene = Scene444();
        var plane = scene.fighterPlayer;
        ShootDownAnEnemy(scene);
        // Every enemy seen during the round is collected, to check afterwards that the pool
        // returns them.
        var seen = new System.Collections.Generic.HashSet<GameObject>();
        Assert.True(Host.RunUntil(() => { seen.UnionWith(scene.EnemyList); return !plane.Curfighter.activeSelf; }, 30));
        Host.Run(1.5f);
        Assert.NotEmpty(scene.EnemyList);

        Host.Tap(scene.Record.againButton.gameObject);
        // After tapping again, EnemyList is expected to clear within 1.5 s, with every enemy seen
        // now inactive.
        Assert.True(Host.RunUntil(() => scene.EnemyList.Count == 0, 1.5f));
        Assert.All(seen, e => Assert.False(e.activeSelf));
        // The record panel's animator receives only the Exit trigger.
        Assert.Equal(new[] { "Exit" }, Host.Triggers(scene.Record.GetComponent<Animator>()));
        Assert.True(plane.Curfighter.activeSelf);
        Assert.True(scene.b_palyingTime);
        Assert.Equal(0, scene.CurScore);

        // The new round: the plane flies in again with full health, the enemies come back from the pool.
        Assert.True(Host.RunUntil(() => plane.GetComponent<PolygonCollider2D>().enabled, 5));
        // In the new round, the plane flies back to its firing spot and the health bar refills.
        Assert.Equal(new Vector3(0, -2.2f, 0), plane.transform.position);
        Host.Run(0.5f);
        Assert.Equal(1, plane.troughbar.bar.fillAmount);
        Assert.True(Host.RunUntil(() => scene.EnemyList.Count == 3, 5));
        // Each of the three new enemies must be one seen before, so they come back from the pool
        // rather than being made again.
        Assert.All(scene.EnemyList, e => Assert.Contains(e, seen));
        NoErrors();
    }

    [Fact]
    public void LowerScoreKeepsTheSavedBest()
    {
        // The best score of 50 is saved before the scene is laid. A round scoring 2 must leave 50
        // shown, held and on file.
        elrivexGameManager.getInstance().PermanentData.hidScore = 50;
        elrivexGameManager.getInstance().SavePermanentData();
        var scene = Scene444();
        ShootDownAnEnemy(scene);
        LoseThePlane(scene);
        Assert.Equal("2", scene.Record.CurScoreText.text);
        Assert.Equal("50", scene.Record.HidScoreText.text);
        Assert.Equal(50, elrivexGameManager.getInstance().PermanentData.hidScore);
        Assert.Equal(50, Saved().hidScore);
        NoErrors();
    }

    [Fact]
    public void TimerCountsDownThreeSpritesOneASecondThenHides()
    {
        Timer timer = null;
        Host.Lay(() =>
        {
            timer = Add<Timer>("Timer");
            timer.timerRenderer = timer.gameObject.AddComponent<SpriteRenderer>();
            timer.timerSprites = new[] { Sprite("3"), Sprite("2"), Sprite("1") };
        });
        // The coroutine runs on the timer's own object, which is expected to hide when the
        // countdown ends.
        timer.StartCoroutine(timer.ShowTimer());
        var shown = new System.Collections.Generic.List<string>();
        // The Time.time limit of 5 s stops the loop if the timer never hides.
        while (timer.gameObject.activeSelf && Time.time < 5)
        {
            // Each sprite name is recorded once, when it changes, so the list holds the order the
            // sprites appeared in.
            if (shown.LastOrDefault() != timer.timerRenderer.sprite.name) shown.Add(timer.timerRenderer.sprite.name);
            Host.Frame();
        }
        Assert.Equal(new[] { "3", "2", "1" }, shown);
        // Three sprites one second apart end at about 3 s. With three sprites, 2 is the last
        // index.
        Assert.InRange(Time.time, 2.9f, 3.1f);
        Assert.Equal(2, timer.Num);
    }
}
