// Stand-in for Unity's runtime services: Time, Input, Debug, Application, Screen, Resources,
// the inspector attributes. Time and input are set by the host (Host.cs), not by a device.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
        internal static bool held, down, up;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        /// <summary>
        /// Only button 0 is tracked here, so buttons 1 and 2 read false; Unity reports the right
        /// and middle buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        internal static void EndOfFrame() { down = up = false; keysDown.Clear(); }
        internal static void Reset() { EndOfFrame(); held = false; mousePosition = Vector3.zero; }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to World.log for the host to read, not to a console or player log as in
        /// Unity.
        /// </summary>
        public static void Log(object message) => World.log.Add(message?.ToString() ?? "Null");
    }

    public enum RuntimePlatform { LinuxPlayer = 13, Android = 11 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
        public static string streamingAssetsPath { get; internal set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "elrivex-persistent");
        /// <summary>The stand-in player's package name.</summary>
        public static string identifier { get; internal set; } = "com.elrivex.pinyin";
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Ends the player loop of the stand-in.</summary>
        public static void Quit() { World.quit = true; World.log.Add("Application.Quit"); }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Resources
    {
        /// <summary>Art is missing: a blank asset named after its path, the same one each time.</summary>
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>
        /// Unity's Resources.Load returns null when nothing lies at the path; here every path
        /// yields an asset, cached under its type and path.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (!assets.TryGetValue(typeof(T).Name + ":" + path, out var asset))
            {
                asset = typeof(T) == typeof(AudioClip) ? AudioClip.Create(path, AudioClip.BlankSamples, 1, AudioClip.BlankSamples, false)
                                                       : (Object)Activator.CreateInstance(typeof(T), true);
                asset.name = path;
                assets[typeof(T).Name + ":" + path] = asset;
            }
            return (T)asset;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}
