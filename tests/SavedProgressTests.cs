/*
 * Checks that the game manager's permanent data starts with first-run values and that a saved
 * change is read back by a new manager pointed at the same folder; a second test plays and stops
 * the voice channel.
 */
using UnityEngine;
using Xunit;

public class SavedProgressTests : GameTest
{
    [Fact]
    public void FirstRunHasDefaultsAndSavedProgressIsReadBackByANewManager()
    {
        var data = elrivexGameManager.getInstance().PermanentData;
        Assert.Equal("elrivex_Scene111", data.LsceneName['1']);
        Assert.False(data.LevelLock[131]);
        Assert.False(data.b_elrivexScene444);

        // Each value written here differs from the one asserted above, so the reads after the
        // reset pass only if the new manager took them from the saved file.
        data.LsceneName['2'] = "elrivex_Scene231";
        data.LevelLock[elrivexGameManager.CurLevelParts.elrivex_Scene131] = true;
        data.hidScore = 42;
        elrivexGameManager.getInstance().SavePermanentData();

        // A new run: the old manager is gone, a new one reads the same folder.
        string folder = Host.PersistentDataPath;
        Host.Reset();
        // The path is put back after the reset so the new manager reads the folder the save wrote
        // to.
        Host.PersistentDataPath = folder;
        var again = elrivexGameManager.getInstance().PermanentData;
        Assert.NotSame(data, again);
        Assert.Equal("elrivex_Scene231", again.LsceneName['2']);
        Assert.True(again.LevelLock[131]);
        Assert.Equal(42, again.hidScore);
    }

    [Fact]
    public void MusicChannelPlaysAndStops()
    {
        var gm = elrivexGameManager.getInstance();
        var clip = Clip("voice", 1f);
        gm.PlayMusic(AudioType.voice, clip);
        Assert.Contains("voice", Host.Sounds);
        // The test expects the manager's own AudioSource to play the voice clip.
        var source = gm.GetComponent<AudioSource>();
        Assert.True(source.isPlaying);
        gm.StopMusic(AudioType.voice);
        Assert.False(source.isPlaying);
    }
}
