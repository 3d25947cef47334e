/*
 * Builds the objects of the first scenes in code each time one of them loads. Start clears the
 * host, hooks OnSceneLoaded, and only then loads the loading scene, so that first load is laid out
 * too. OnSceneLoaded picks a builder by scene name. Each builder first adds the camera and its
 * raycaster, then adds the scene's manager script and fills the fields that script reads with
 * blank objects, generated clips and buttons wired to its methods. Object names matter, because a
 * typed tap finds its target by name.
 */
using DragonBones;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the Unity player's part for the first scenes: loads the loading scene, and on each scene
/// load lays out that scene's objects (blank art, the names and fields its scripts read), as the
/// engine scene files would. Lesson scenes are not laid out here.
/// </summary>
public static class Player
{
    /// <summary>
    /// Used both as the first scene Start loads and as a case label in OnSceneLoaded, so the two
    /// always agree.
    /// </summary>
    public const string LoadingScene = "elrivex_Loading";

    public static void Start()
    {
        // Empties the world, the logs and the Java call record, and reseeds Random, so every run
        // starts from the same state.
        Host.Reset();
        SceneManager.sceneLoaded += OnSceneLoaded;
        Host.LoadScene(LoadingScene);
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        switch (scene.name)
        {
            case LoadingScene: Loading(); break;
            case "elrivex_Home": Home(); break;
            case "elrivex_Select": Select(); break;
            // Any other scene gets no objects from here; only this log line marks that it loaded.
            default: Debug.Log("The start lays out no objects for " + scene.name); break;
        }
    }

    /// <summary>
    /// SetParent with false keeps the numbers local to the parent, so part1 made under game at
    /// (-4.5, 0, 1) sits at that offset from game.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// The BoxCollider2D makes the object hittable, and Host.Center aims a tap at the middle of its
    /// bounds; w and h default to a 1 by 1 box.
    /// </summary>
    static GameObject Target(string name, GameObject parent, float x, float y, float z = 0, float w = 1, float h = 1)
    {
        var go = Obj(name, parent, x, y, z);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return go;
    }

    /// <summary>
    /// The button is made at the root. With a null onClick it gets no listener, so a tap on it
    /// invokes nothing unless something else adds one.
    /// </summary>
    static Button Button(string name, UnityEngine.Events.UnityAction onClick)
    {
        var button = Obj(name).AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Mono at 1000 samples a second, so the length comes out as the seconds asked for: 0.2 gives
    /// 200 samples, and 200 / 1000 is 0.2.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    static void Camera()
    {
        // At z -10 the camera sits in front of objects at z 0 and 1. The MainCamera tag lets
        // Camera.main find it, which the host uses to turn a world point into a tap position;
        // orthographicSize 3.6 shows 7.2 units of height.
        var cam = Obj("Main Camera", null, 0, 0, -10);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().orthographicSize = 3.6f;
        cam.AddComponent<elrivex_RayCast>();
    }

    static void Loading()
    {
        Camera();
        var load = Obj("LoadHome").AddComponent<LoadHome>();
        load.home = "elrivex_Home";
        load.dbDog = Obj("dog").AddComponent<UnityArmatureComponent>();
        load.dbDog.gameObject.SetActive(false);
        load.dbTittle = Obj("tittle").AddComponent<UnityArmatureComponent>();
        load.dbTittle.gameObject.SetActive(false);
        load.bar = Obj("bar").AddComponent<Image>();
        load.bar.fillAmount = 0;
    }

    static void Home()
    {
        Camera();
        var home = Obj("Manager").AddComponent<elrivex_Home>();
        home.dogarmature = Obj("dog").AddComponent<UnityArmatureComponent>();
        home.airship = Obj("airship", null, -4, 2);
        home.airship.AddComponent<Animator>().enabled = false;
        home.CreatPos = Obj("CreatPos", null, -4, 2).transform;
        home.Pos = new[] { Obj("Pos0", null, -2, -1).transform, Obj("Pos1", null, 2, -1).transform };
        home.HintPoint = Obj("HintPoint");
        home.HintPoint.SetActive(false);
        home.clickparticle = Obj("clickparticle").AddComponent<ParticleSystem>();
        home.BGM1 = Clip("BGM1", 30);
        home.clickaudio = Clip("click", 0.2f);
        home.bulletaudio = Clip("dog_talk", 1);
        home.luckdogClip = Clip("welcome_luckdog", 2);
        home.learnPyClip = Clip("welcome_learn_pinyin", 2);

        // The bacteria is fully built, with its armature child, its Animator and its dying sound,
        // before Host.Prefab takes its whole subtree out of the scene, so every copy made from it
        // carries all of these.
        var bacteria = Target("bacteria", null, 0, 0);
        var b = bacteria.AddComponent<Bacteria>();
        b.curArmature = Obj("armature", bacteria).AddComponent<UnityArmatureComponent>();
        b.CreatPyPos = Obj("CreatPyPos", bacteria).transform;
        bacteria.AddComponent<Animator>().enabled = false;
        bacteria.AddComponent<AudioSource>().clip = Clip("bacteria_die", 0.5f);
        home.bacteriaPrefab = Host.Prefab(bacteria);

        Button("StarButton", home.ClickStarButtonFuc);
        Button("DogButton", home.ClickDogFuc);
        Obj("GameQuit").AddComponent<elrivex_GameQuit>().imageTip = Obj("QuitTip").AddComponent<Image>();
    }

    static void Select()
    {
        Camera();
        var select = Obj("Manager").AddComponent<elrivex_Select>();
        select.audioselect = Clip("select", 0.2f);
        select.BGM2 = Clip("BGM2", 30);
        select.clickparticle = Obj("clickparticle").AddComponent<ParticleSystem>();
        select.BoxBombparticle = Obj("BoxBombparticle").AddComponent<ParticleSystem>();
        select.sp = -1;
        select.AircraftButton = Button("AircraftButton", null);
        select.Lock = Obj("Lock");
        select.Lock.AddComponent<Animator>();
        select.fighterloopparticle = Obj("fighterloopparticle");
        select.fighterloopparticle.SetActive(false); // hidden until the lock has opened

        // The parts lie behind the drag area, so Getlast finds a part where one is under the tap.
        var game = Target("game", null, 0, 0, 0, 12, 4);
        // Centres fall at x -4.5, -1.5, 1.5 and 4.5 with z 1. Each part is 2.5 wide, so the outer
        // edges reach ±5.75, inside game's 12-wide box spanning -6 to 6.
        for (int i = 1; i <= 4; i++) Target("part" + i, game, -4.5f + 3 * (i - 1), 0, 1, 2.5f, 3);
        // A 12 by 1 box centred at y 3.2 covers y 2.7 to 3.7 across the top of the view.
        Target("Panel", null, 0, 3.2f, 0, 12, 1);

        var home = Button("HomeButton", null).gameObject;
        home.AddComponent<AudioSource>().clip = Clip("click", 0.2f);
        home.AddComponent<elrivexButtonHome>();
    }
}
