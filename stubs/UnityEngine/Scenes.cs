// Stand-in for Unity's scene manager: engine scenes are not written, so a scene is its name.
// LoadScene and LoadSceneAsync swap the active scene at the end of the frame, destroy what is not
// kept with DontDestroyOnLoad and raise sceneLoaded, where the host lays out the new scene.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool ready;
        internal string scene;
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>Held at 0.9 while activation is held back, as in Unity.</summary>
        public float progress => isDone ? 1 : ready ? 0.9f : 0;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public class SceneManager
    {
        static Scene active = new Scene { name = "" };
        static readonly List<AsyncOperation> pending = new List<AsyncOperation>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => pending.Add(new AsyncOperation { scene = sceneName, ready = true });

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { scene = sceneName };
            pending.Add(op);
            return op;
        }

        internal static void EndOfFrame()
        {
            foreach (var op in pending.ToArray())
            {
                if (!op.ready) { op.ready = true; continue; }
                if (!op.allowSceneActivation) continue;
                pending.Remove(op);
                Activate(op.scene);
                op.isDone = true;
                return;
            }
        }

        internal static void Activate(string sceneName)
        {
            World.ClearScene();
            active = new Scene { name = sceneName };
            World.log.Add("Scene loaded: " + sceneName);
            World.LayOut(() => sceneLoaded?.Invoke(active, LoadSceneMode.Single));
        }

        internal static void Reset()
        {
            pending.Clear();
            active = new Scene { name = "" };
            sceneLoaded = null;
        }
    }
}
