using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the game through the example host on a folder of its own.
public class GameTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    public void Dispose() { Directory.Delete(folder, true); }

    Host Play(params string[] commands)
    {
        var host = new Host(folder);
        foreach (string c in commands) Assert.True(host.Do(c), c);
        return host;
    }

    // The save as the game reads it back from SaveData2.dat.
    static SaveDataToBinary Saved()
    {
        var sdb = new GameObject("saved").AddComponent<SaveDataToBinary>();
        sdb.saveDataDeSerialize();
        return sdb;
    }

    [Fact]
    public void RightPasswordShowsTheResultAndUnlocksTheNextLevel()
    {
        Host host = Play("start", "play", "level 1", "key 2", "key 7", "key 4", "open");
        Assert.Contains("InGamePage/ResultPage/ResultText: Result", host.Screen());
        Assert.Equal("Clear", Saved().dicStageSaveData["LV01"].LevelState);
        Assert.Equal("Playing", Saved().dicStageSaveData["LV02"].LevelState);
    }

    [Fact]
    public void SharingOnFacebookAddsSevenDiamondsOnce()
    {
        Host host = Play("start", "play", "level 1", "key 2", "key 7", "key 4", "open", "share", "share");
        Assert.Equal(17, Saved().dicPlayerSaveData["PLAYER"].Diamond);
        Assert.False(host.Get<UnityEngine.UI.Button>("ResultPage/ShareOn").interactable);
    }

    [Fact]
    public void AFinishedAdAddsSevenDiamondsAndShowsTheBonus()
    {
        Host host = Play("start", "ad");
        Assert.Equal(17, Saved().dicPlayerSaveData["PLAYER"].Diamond);
        Assert.True(host.Find("ADBonusView").activeSelf);
    }
}
