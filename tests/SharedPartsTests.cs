/*
 * Covers the shared helpers that scenes use: the pooled audio player, the microphone prompt, the
 * camera scaler, the key-value settings file, the GameObject pool and the transform move, rotate
 * and throw coroutines. Each test lays its objects with Host.Lay and advances game time through
 * Host. Coroutines are started from a bare MonoBehaviour, as a scene script would start them.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SharedPartsTests : GameTest
{
    /// <summary>A scene script that runs coroutines handed to it, as the scenes run these parts'.</summary>
    class Runner : MonoBehaviour { }

    [Fact]
    public void AudioPlayerPlaysAfterItsDelayPoolsItsSourcesStopsWhatItIsToldAndIsMadeAnewAfterASceneChange()
    {
        Transform a = null, b = null;
        Host.Lay(() => { a = Obj("A").transform; b = Obj("B").transform; });
        var player = AudioPlayer.GetInstance();

        // With a 0.3 s delay, nothing sounds after 0.2 s and the clip is playing by 0.4 s.
        AudioSource late = player.PlayAudio(a, Clip("late", 0.5f), timeDelay: 0.3f);
        Host.Run(0.2f);
        Assert.Empty(Host.Sounds);
        Host.Run(0.2f);
        Assert.Equal(new[] { "late" }, Host.Sounds);
        Assert.True(late.isPlaying);
        Host.Run(0.5f);
        // By now the 0.5 s clip has ended, so a new clip on the same transform is expected to
        // reuse the same source.
        Assert.Same(late, player.PlayAudio(a, Clip("again", 0.1f)));
        Host.Run(0.2f);

        // Six at once need six sources; once done, four are kept for reuse and two removed.
        var six = Enumerable.Range(0, 6).Select(i => player.PlayAudio(b, Clip("six" + i, 0.1f))).ToList();
        // Each clip gets its own source while the others still play. Once all six finish, two of
        // the returned references compare equal to null, which is Unity's test for a destroyed
        // object, and four remain.
        Assert.Equal(6, six.Distinct().Count());
        Host.Run(0.2f);
        Assert.Equal(2, six.Count(s => s == null));

        AudioSource aLong = player.PlayAudio(a, Clip("aLong", 2f));
        player.PlayAudio(a, Clip("aDelayed", 0.5f), timeDelay: 0.5f);
        AudioSource bLong = player.PlayAudio(b, Clip("bLong", 2f));
        // Stopping a must end a's playing clip and also drop a's delayed one before it starts,
        // while b keeps playing.
        player.StopAudio(a);
        Host.Run(1f);
        Assert.False(aLong.isPlaying);
        Assert.True(bLong.isPlaying);
        Assert.DoesNotContain("aDelayed", Host.Sounds);
        player.StopAllAudios();
        Assert.False(bLong.isPlaying);

        Host.LoadScene("elrivex_Home");
        // The reference is kept, so Unity's overloaded == is used: it reports the player destroyed
        // by the scene change, which Assert.Null would not see.
        Assert.True(player == null);
        Assert.NotNull(AudioPlayer.GetInstance());
        NoErrors();
    }

    /// <summary>
    /// The microphone is laid hidden, with the AudioSource it records into. StarRecoding is
    /// expected to show it.
    /// </summary>
    static elrivexMicroPhone Microphone(string name)
    {
        elrivexMicroPhone mic = null;
        Host.Lay(() =>
        {
            mic = Add<elrivexMicroPhone>(name);
            mic.gameObject.AddComponent<AudioSource>();
            mic.gameObject.SetActive(false);
        });
        return mic;
    }

    [Fact]
    public void MicrophoneShowsRecordsThreeSecondsHidesAndWithoutADeviceStillShowsThreeSeconds()
    {
        Runner scene = null;
        Host.Lay(() => scene = Add<Runner>("Scene"));
        var mic = Microphone("Microphone");
        // The coroutine runs on the scene's Runner, not on the hidden microphone object.
        scene.StartCoroutine(mic.StarRecoding());
        Assert.True(mic.gameObject.activeSelf);
        Host.Run(0.1f);
        Assert.True(UnityEngine.Microphone.IsRecording(null));
        AudioClip clip = mic.GetComponent<AudioSource>().clip;
        // The recording clip is three seconds long. The prompt hides about three seconds after it
        // appears, and recording has stopped by then.
        Assert.Equal(3f, clip.length);
        float shown = Time.time;
        Assert.True(Host.RunUntil(() => !mic.gameObject.activeSelf, 4f));
        Assert.InRange(Time.time - shown, 2.8f, 3.1f);
        Assert.False(UnityEngine.Microphone.IsRecording(null));

        string[] devices = Host.MicrophoneDevices;
        // With no devices the prompt still stays up for about three seconds, nothing records and
        // no clip is set. The finally block puts the device list back even if an assert fails.
        Host.MicrophoneDevices = new string[0];
        try
        {
            var deaf = Microphone("NoDevice");
            scene.StartCoroutine(deaf.StarRecoding());
            Host.Run(2.8f);
            Assert.True(deaf.gameObject.activeSelf);
            Assert.False(UnityEngine.Microphone.IsRecording(null));
            Host.Run(0.3f);
            Assert.False(deaf.gameObject.activeSelf);
            Assert.Null(deaf.GetComponent<AudioSource>().clip);
        }
        finally { Host.MicrophoneDevices = devices; }
        NoErrors();
    }

    [Fact]
    public void SmartScaleSetsTheCameraFor16By9KeepsTheScreenAwakeAndSaysWhenThereIsNoNetwork()
    {
        // A local function, so the same camera can be laid again after the scene change.
        static void LayCamera() => Host.Lay(() =>
        {
            var cam = Camera();
            cam.AddComponent<AudioSource>().clip = Clip("nowifi", 1f);
            cam.AddComponent<elrivex_SmartScale>();
        });
        try
        {
            LayCamera();
            Host.Run(0.1f);
            // Expects a 16:9 aspect, an orthographic size of 3.6 and the screen kept awake. While
            // the network is reachable, no sound plays.
            Assert.Equal(16f / 9f, UnityEngine.Camera.main.aspect, 4);
            Assert.Equal(3.6f, UnityEngine.Camera.main.orthographicSize, 4);
            Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
            Assert.Empty(Host.Sounds);

            // When the network is unreachable, the camera's own "nowifi" clip is expected to play
            // once the new scene starts.
            Host.Reachability = NetworkReachability.NotReachable;
            Host.LoadScene("elrivex_Home");
            LayCamera();
            Host.Run(0.1f);
            Assert.Equal(new[] { "nowifi" }, Host.Sounds);
            NoErrors();
        }
        finally
        {
            // Reachability and the sleep timeout are put back whether or not the asserts pass.
            Host.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    [Fact]
    public void UserDefaultReadsBackWhatWasSetAndKeepsItInItsFile()
    {
        // It writes under data/data/<package>/files relative to the working directory, which is
        // the device's root on Android: an empty temp folder stands in for a desktop's here.
        string cwd = Directory.GetCurrentDirectory();
        string root = Path.Combine(Host.PersistentDataPath, "device");
        Directory.CreateDirectory(root);
        // The working directory belongs to the whole process, so the finally block restores it for
        // the tests that follow.
        Directory.SetCurrentDirectory(root);
        try
        {
            var settings = UserDefault.shared();
            settings.setBoolForKey("music", false);
            settings.setIntegerForKey("stars", 7);
            settings.setFloatForKey("volume", 0.5f);
            settings.setDoubleForKey("best", 12.25);
            // Setting stars again replaces the earlier 7. A key never set returns the default that
            // is passed in.
            settings.setIntegerForKey("stars", 8);
            Assert.False(settings.getBoolForKey("music", true));
            Assert.Equal(8, settings.getIntegerForKey("stars", 0));
            Assert.Equal(0.5f, settings.getFloatForKey("volume", 0));
            Assert.Equal(12.25, settings.getDoubleForKey("best", 0));
            Assert.Equal(3, settings.getIntegerForKey("missing", 3));

            // A new instance reads 8 back, and the raw XML holds it, which shows the value reached
            // the file.
            var again = new UserDefault();
            Assert.Equal(8, again.getIntegerForKey("stars", 0));
            Assert.Contains("<stars>8</stars>", File.ReadAllText(Path.Combine(root, "data/data/com.elrivex.pinyin/files/UserDefault.xml")));
        }
        finally { Directory.SetCurrentDirectory(cwd); }
    }

    [Fact]
    public void GameObjectPoolHandsOutAReturnedObjectBeforeMakingOneAndClearForgetsIt()
    {
        GameObject[] prefabs = null;
        Host.Lay(() => prefabs = new[] { Obj("a"), Obj("b") });
        // Get takes a name and a prefab index. It hands back a clone with that name, never the
        // prefab itself.
        var pool = new GameObjectPool(ref prefabs);

        GameObject a1 = pool.Get("a1", 0, 1);
        Assert.Equal("a1", a1.name);
        Assert.NotSame(prefabs[0], a1);
        // Set deactivates the object and keeps it. The next Get with the same arguments returns it
        // active, and a further Get makes a new clone.
        pool.Set(a1);
        Assert.False(a1.activeSelf);
        Assert.Same(a1, pool.Get("a1", 0, 1));
        Assert.True(a1.activeSelf);
        Assert.NotSame(a1, pool.Get("a1", 0, 1));
        Assert.Equal("b2", pool.Get("b2", 1, 2).name);

        pool.Set(a1);
        // After Clear, the object returned before it is no longer handed out.
        pool.Clear();
        Assert.NotSame(a1, pool.Get("a1", 0, 1));
    }

    static Robot MakeRobot()
    {
        var robot = Obj("Robot");
        robot.AddComponent<AudioSource>();
        Armature("RobotArmature", robot);
        return robot.AddComponent<Robot>();
    }

    static Dog MakeDog()
    {
        var dog = Add<Dog>("Dog");
        dog.DogArmature_4fen3 = Armature("Dog4fen3", dog.gameObject);
        dog.DogArmature_b = Armature("DogB", dog.gameObject);
        dog.DogArmature_c = Armature("DogC", dog.gameObject);
        dog.DogArmature_z = Armature("DogZ", dog.gameObject);
        dog.DogArmature_cRun = Armature("DogCRun", dog.gameObject);
        return dog;
    }

    [Fact]
    public void MoveRotateAndThrowReachTheirTargetsInGameTime()
    {
        Runner runner = null;
        Transform mover = null, turner = null, thrown = null;
        Host.Lay(() =>
        {
            runner = Add<Runner>("Runner");
            mover = Obj("Mover").transform;
            turner = Obj("Turner").transform;
            thrown = Obj("Thrown").transform;
        });
        // One frame passes after laying, before the coroutines start.
        Host.Frame();
        runner.StartCoroutine(mover.MoveTo(new Vector3(2, 0, 0), 2f));
        runner.StartCoroutine(turner.RoateTo(new Vector3(1, 0, 0), 5f));
        runner.StartCoroutine(thrown._ParabolicTo(new Vector2(4, 0), 1f, -10f));

        Host.Run(0.5f);
        // The asserted positions fit a move at 2 units a second, so x is about 1 after 0.5 s and 2
        // after 1.05 s. They also fit a one-second throw under gravity -10: it starts upward at 5,
        // so at 0.5 s y is 5·0.5 − 5·0.25 = 1.25 and x is halfway to 4.
        Assert.InRange(mover.localPosition.x, 0.9f, 1.1f);
        Assert.InRange(thrown.position.x, 1.9f, 2.1f);
        Assert.InRange(thrown.position.y, 1.2f, 1.3f);
        Host.Run(0.55f);
        // Unity's Vector3 == allows a tiny tolerance, so these check that each mover ends on its
        // target.
        Assert.True(mover.localPosition == new Vector3(2, 0, 0));
        Assert.True(thrown.position == new Vector3(4, 0, 0));
        Host.Run(1f);
        // After the rotation, the turner's up axis should point along +x.
        Assert.True((turner.rotation * Vector3.up - Vector3.right).magnitude < 0.01f);
        NoErrors();
    }
}
