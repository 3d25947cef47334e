using System;
using System.IO;
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Every test starts from an empty world, with its own persistent data folder and a fixed seed.
/// The kit lays out scene objects as the editor would: blank art, named objects, 2D colliders.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Host.Reset();
        Host.FrameTime = 0.02f;
        Host.Platform = RuntimePlatform.LinuxPlayer;
        Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "elrivex-tests", Guid.NewGuid().ToString("N"));
    }

    public void Dispose() => Host.Reset();

    /// <summary>The scene's camera (tagged MainCamera) and the tap caster.</summary>
    public static GameObject Camera()
    {
        var cam = Obj("Main Camera", null, new Vector3(0, 0, -10));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<elrivex_RayCast>();
        return cam;
    }

    public static GameObject Obj(string name, GameObject parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>An object with a sprite and a box collider, as a tap target.</summary>
    public static GameObject Target(string name, GameObject parent = null, Vector3 position = default, string sprite = null)
    {
        var go = Obj(name, parent, position);
        go.AddComponent<SpriteRenderer>().sprite = Sprite(sprite ?? name);
        go.AddComponent<BoxCollider2D>();
        return go;
    }

    public static T Add<T>(string name, GameObject parent = null, Vector3 position = default) where T : Component =>
        Obj(name, parent, position).AddComponent<T>();

    public static Sprite Sprite(string name) => UnityEngine.Sprite.Create(new Texture2D { name = name }, new Rect(0, 0, 1, 1), Vector2.zero);

    public static AudioClip Clip(string name, float seconds = 0.5f) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    public static UnityArmatureComponent Armature(string name, GameObject parent = null) => Add<UnityArmatureComponent>(name, parent);

    /// <summary>Fills every public AudioClip / AudioClip[] field left empty with blank clips.</summary>
    public static void Clips(object script, float seconds = 0.5f, int arrayLength = 0)
    {
        foreach (var f in script.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
        {
            if (f.FieldType == typeof(AudioClip) && f.GetValue(script) == null) f.SetValue(script, Clip(f.Name, seconds));
            if (f.FieldType == typeof(AudioClip[]) && f.GetValue(script) == null && arrayLength > 0)
            {
                var arr = new AudioClip[arrayLength];
                for (int i = 0; i < arrayLength; i++) arr[i] = Clip(f.Name + i, seconds);
                f.SetValue(script, arr);
            }
        }
    }

    /// <summary>The children at the time of reading (read again at each enumeration).</summary>
    public static System.Collections.Generic.IEnumerable<Transform> Children(Transform t)
    {
        for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
    }

    public static void NoErrors() => Xunit.Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));

    /// <summary>The progress saved in the persistent data folder, read back from the file.</summary>
    public static elrivexCCPermanentData Saved() => (elrivexCCPermanentData)IFile.Load(Application.persistentDataPath + "/ln_elrivex/data");

    public static string Scene => SceneManager.GetActiveScene().name;

    public static bool Loaded(string scene) => Scene == scene;

    /// <summary>Runs until the scene is the active one, with no error logged on the way.</summary>
    public static void Reaches(string scene, float maxSeconds)
    {
        Xunit.Assert.True(Host.RunUntil(() => Loaded(scene), maxSeconds), "still in " + Scene);
        NoErrors();
    }
}

/// <summary>The characters and buttons most lesson scenes share.</summary>
public abstract class LessonTest : GameTest
{
    /// <summary>The scene's root class, on the object its scripts look up as "Manager".</summary>
    public static T Manager<T>() where T : Component => Add<T>("Manager");

    public static GameObject Hidden(string name, GameObject parent = null)
    {
        var go = Obj(name, parent);
        go.SetActive(false);
        return go;
    }

    public static Sprite[] Sprites(string name, int n) => System.Linq.Enumerable.Range(0, n).Select(i => Sprite(name + i)).ToArray();

    public static Dog MakeDog(Vector3 position = default)
    {
        var go = Obj("Dog", null, position);
        go.AddComponent<Animator>().enabled = false;
        var dog = go.AddComponent<Dog>();
        dog.DogArmature_4fen3 = Armature("dog_4fen3", go);
        dog.DogArmature_b = Armature("dog_b", go);
        dog.DogArmature_c = Armature("dog_c", go);
        dog.DogArmature_z = Armature("dog_z", go);
        dog.DogArmature_cRun = Armature("dog_cRun", go);
        return dog;
    }

    public static Robot MakeRobot(Vector3 position = default, bool tappable = false)
    {
        var go = tappable ? Target("Robot", null, position) : Obj("Robot", null, position);
        Armature("robotArmature", go);
        go.AddComponent<AudioSource>();
        go.AddComponent<Animator>().enabled = false;
        return go.AddComponent<Robot>();
    }

    /// <summary>A pen as the letters hold it: a line with its moving star, and the pen texture beside it, both hidden.</summary>
    public static elrivex_Pen Pen(GameObject parent = null)
    {
        var pen = Add<elrivex_Pen>("Pen", parent);
        pen.gameObject.AddComponent<LineRenderer>();
        Hidden("movestar", pen.gameObject);
        pen.penTexture = Hidden("penTexture", parent);
        return pen;
    }

    /// <summary>Presses on the first point, moves through the others eight frames a leg, lets go.</summary>
    public static void Trace(Transform[] path)
    {
        Host.Press(path[0].position);
        for (int i = 1; i < path.Length; i++)
            for (int k = 1; k <= 8; k++)
            {
                Host.PointAt(path[i - 1].position + (path[i].position - path[i - 1].position) * (k / 8f));
                Host.Frame();
            }
        Host.Release();
    }

    public static elrivexMicroPhone Mic()
    {
        var go = Hidden("microphone");
        go.AddComponent<RectTransform>();
        go.AddComponent<AudioSource>();
        var mic = go.AddComponent<elrivexMicroPhone>();
        mic.microPhoneAnimation = go.AddComponent<Animator>();
        return mic;
    }

    public static elrivexButtonBack Back()
    {
        var go = Obj("ButtonBack");
        go.AddComponent<UnityEngine.UI.Button>();
        return go.AddComponent<elrivexButtonBack>();
    }

    /// <summary>The skip button is hidden, its animator off, until a scene offers it.</summary>
    public static ElrivexButtonSkip Skip()
    {
        var go = Obj("ButtonSkip");
        go.AddComponent<UnityEngine.UI.Button>();
        go.AddComponent<UnityEngine.UI.Image>().enabled = false;
        go.AddComponent<Animator>().enabled = false;
        return go.AddComponent<ElrivexButtonSkip>();
    }
}
