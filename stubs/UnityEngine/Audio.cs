// Stand-in for Unity's audio and animation: clips are blank, an AudioSource plays for its clip's
// length in game time and the host can read what played; the Animator keeps its parameters and
// every state is one blank second long; the microphone is a stand-in device.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>A blank clip from Resources is one second long.</summary>
        internal const int BlankSamples = 44100;
        internal int samples { get; private set; }
        internal int channels { get; private set; }
        internal int frequency { get; private set; }
        public float length => frequency == 0 ? 0 : (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };

        /// <summary>
        /// Unity copies the clip's samples into data. Here every clip is silent, so data is zeroed
        /// and the call always reports success.
        /// </summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            System.Array.Clear(data, 0, data.Length);
            return true;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool playOnAwake = true;
        float startedAt = -1;

        public bool isPlaying => startedAt >= 0 && clip != null && (loop || Time.time - startedAt < clip.length);

        /// <summary>
        /// Unlike Unity, Play also adds the clip's name to the host's sound list and log. isPlaying
        /// is worked out from game time and the clip length, not from real playback.
        /// </summary>
        public void Play()
        {
            startedAt = Time.time;
            if (clip != null) { World.sounds.Add(clip.name); World.log.Add("Sound: " + clip.name); }
        }

        public void Stop() { startedAt = -1; }
    }

    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    public sealed class Animator : Behaviour
    {
        internal readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        internal readonly List<string> triggers = new List<string>();
        internal static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        /// <summary>
        /// Unity gives a name the same hash on every run, while string.GetHashCode in .NET may
        /// differ between processes. The name is stored so SetTrigger(int) can record it.
        /// </summary>
        public static int StringToHash(string name)
        {
            int h = name.GetHashCode();
            names[h] = name;
            return h;
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { parameters[id] = true; triggers.Add(names[id]); }
        public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => parameters[id] = value;
        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => parameters[id] = value;

        /// <summary>Every state is a blank one-second clip.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = 1f };
    }

    public static class Microphone
    {
        internal static string[] deviceList = { "Stand-in microphone" };
        static readonly Dictionary<string, (AudioClip clip, float at, bool loop)> recordings = new Dictionary<string, (AudioClip, float, bool)>();

        public static string[] devices => (string[])deviceList.Clone();

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            var clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            recordings[deviceName ?? ""] = (clip, Time.time, loop);
            return clip;
        }

        public static bool IsRecording(string deviceName)
        {
            if (!recordings.TryGetValue(deviceName ?? "", out var r)) return false;
            return r.loop || Time.time - r.at < r.clip.length;
        }

        public static int GetPosition(string deviceName)
        {
            if (!recordings.TryGetValue(deviceName ?? "", out var r)) return 0;
            int pos = (int)((Time.time - r.at) * r.clip.frequency);
            return r.loop ? pos % r.clip.samples : System.Math.Min(pos, r.clip.samples);
        }

        public static void End(string deviceName) => recordings.Remove(deviceName ?? "");
    }
}
