// Host side of the stand-in engine (not Unity API): what the Unity player and a person at the
// screen do, for the start (example/) and the tests: run frames, press and release the pointer,
// press a key, set the device's facts, and read back the log and the sounds that played.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Game time of one frame, in seconds.</summary>
        public static float FrameTime { get => World.deltaTime; set => World.deltaTime = value; }
        public static IReadOnlyList<string> Log => World.log;
        public static IReadOnlyList<string> Errors => World.errors;
        public static IReadOnlyList<string> Sounds => World.sounds;
        public static IReadOnlyList<string> JavaCalls => AndroidJavaObject.calls;
        /// <summary>Packages the Android bridge reports as installed (none after Reset).</summary>
        public static ICollection<string> InstalledPackages => AndroidJavaObject.installed;
        public static bool Quit => World.quit;

        public static string PersistentDataPath { get => Application.persistentDataPath; set => Application.persistentDataPath = value; }
        public static RuntimePlatform Platform { get => Application.platform; set => Application.platform = value; }
        public static NetworkReachability Reachability { get => Application.internetReachability; set => Application.internetReachability = value; }
        public static string[] MicrophoneDevices { get => Microphone.deviceList; set => Microphone.deviceList = value; }

        /// <summary>Empties the world and its logs, for a fresh run.</summary>
        public static void Reset(int seed = 1)
        {
            World.Reset();
            AndroidJavaObject.calls.Clear();
            AndroidJavaObject.installed.Clear();
            Random.source = new System.Random(seed);
        }

        /// <summary>Makes objects as a scene holds them: Awake and OnEnable come after build.</summary>
        public static void Lay(Action build) => World.LayOut(build);

        /// <summary>Activates a scene by name now, as the player does for the first one.</summary>
        public static void LoadScene(string name) => SceneManager.Activate(name);

        /// <summary>Makes a laid-out object a prefab: out of the scene, but Instantiate copies it.</summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (var g in World.Subtree(go)) g.asset = true;
            return go;
        }

        public static void Frame() => World.Frame();

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f && !World.quit; t += FrameTime) World.Frame();
        }

        /// <summary>Runs frames until the condition holds or the time runs out; says which.</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            for (float t = 0; t < maxSeconds && !World.quit; t += FrameTime)
            {
                if (done()) return true;
                World.Frame();
            }
            return done();
        }

        static Vector3 Screen(Vector3 world) => Camera.main?.WorldToScreenPoint(world) ?? Vector3.zero;

        public static void PointAt(Vector3 world) => Input.mousePosition = Screen(world);

        public static void Press(Vector3 world) { PointAt(world); Input.down = true; Input.held = true; World.Frame(); }
        public static void Release() { Input.up = true; Input.held = false; World.Frame(); }

        /// <summary>A tap: a Button's onClick, else a press and release on the object.</summary>
        public static void Tap(GameObject target)
        {
            var button = target.GetComponent<Button>();
            if (button != null) { if (button.enabled && target.activeInHierarchy) button.onClick.Invoke(); World.Frame(); return; }
            Press(Center(target));
            Release();
        }

        public static void Tap(string name) => Tap(GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name));

        /// <summary>Presses on the object, moves the pointer to a world point over the given time, releases.</summary>
        public static void Drag(GameObject target, Vector3 to, float seconds = 0.5f)
        {
            Vector3 from = Center(target);
            Press(from);
            int frames = Math.Max(1, (int)(seconds / FrameTime));
            for (int i = 1; i <= frames; i++) { PointAt(from + (to - from) * ((float)i / frames)); World.Frame(); }
            Release();
        }

        static Vector3 Center(GameObject target)
        {
            var c = target.GetComponent<Collider2D>();
            if (c == null) return target.transform.position;
            Box b = c.Bounds();
            return new Vector3((b.min.x + b.max.x) / 2, (b.min.y + b.max.y) / 2, target.transform.position.z);
        }

        public static void Key(KeyCode key) { Input.keysDown.Add(key); World.Frame(); }

        /// <summary>The triggers an Animator was given, in order.</summary>
        public static IReadOnlyList<string> Triggers(Animator animator) => animator.triggers;

        /// <summary>An Animator parameter's value (bool or int), or null when never set.</summary>
        public static object Parameter(Animator animator, string name) => animator.parameters.TryGetValue(Animator.StringToHash(name), out var v) ? v : null;
    }
}
