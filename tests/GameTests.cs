/*
 * Tests that play the game through a Host on a temporary folder of their own, sending it text
 * commands and checking the screen text, component state and the save read back from disk. Play
 * and PlayOn build a fresh Host on the same folder each time, so a second call in one test starts
 * from the caches and save the first one left, which is how restarts are tested. EditSave changes
 * the save between two Play calls so that the later start loads the change. Parallel runs are off
 * because the static store flag and the save are shared between tests.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the game through the example host on a folder of its own.
public class GameTests : IDisposable
{
    /// <summary>
    /// Guid format "N" gives 32 hex digits with no dashes, so each test instance gets a folder name
    /// no other test uses.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// The store flag is reset first because it is static: a test that turned it on would otherwise
    /// make purchases pay in every later test.
    /// </summary>
    public void Dispose()
    {
        UnityPurchasing.testStorePays = false;
        Directory.Delete(folder, true);
    }

    Host Play(params string[] commands) { return PlayOn(false, commands); }

    /// <summary>
    /// Each command must report success, and the command text is the assertion message, so a
    /// failing step is named in the test output.
    /// </summary>
    Host PlayOn(bool android, params string[] commands)
    {
        var host = new Host(folder, android);
        foreach (string c in commands) Assert.True(host.Do(c), c);
        return host;
    }

    // The save as the game reads it back from SaveData2.dat.
    static SaveDataToBinary Saved()
    {
        // The component needs a GameObject to live on, and it holds nothing until
        // saveDataDeSerialize fills its dictionaries.
        var sdb = new GameObject("saved").AddComponent<SaveDataToBinary>();
        sdb.saveDataDeSerialize();
        return sdb;
    }

    static PlayerSaveData Player() { return Saved().dicPlayerSaveData["PLAYER"]; }

    /// <summary>
    /// Read, change, write back: a Host already running does not see the edit, only hosts started
    /// afterwards.
    /// </summary>
    static void EditSave(Action<SaveDataToBinary> change)
    {
        SaveDataToBinary sdb = Saved();
        change(sdb);
        sdb.saveDataSerialize();
    }

    [Fact]
    public void StartWritesTheCachesAndASecondStartResumesTheSave()
    {
        // Keys 2, 7 and 4 form the password that opens level 1.
        Play("start", "play", "level 1", "key 2", "key 7", "key 4", "open");
        Assert.True(File.Exists(Path.Combine(folder, "GameData2.dat")));
        Assert.True(File.Exists(Path.Combine(folder, "SaveData2.dat")));
        // A second Play on the same folder acts as a restart, so level 1 must now show as
        // complete.
        Host again = Play("start", "play");
        Assert.Contains("CompleteLevelSlot(Clone)/levelNameText: Level 1", again.Screen());
    }

    [Fact]
    public void StartPageAndNoticeComeInTheSavedLanguage()
    {
        Host host = Play("start");
        Assert.Contains("StartPage/StartButton: Play", host.Screen());
        Assert.Contains("Notice/NoticeTitleText: Notice", host.Screen());
        EditSave(s => s.dicOptionSaveData["OPTION"].Language = "Korean");
        host = Play("start");
        Assert.Contains("StartPage/StartButton: 게임 시작", host.Screen());
        Assert.Contains("Notice/NoticeTitleText: 알림", host.Screen());
    }

    [Fact]
    public void SoundTurnsOffStaysOffAfterARestartAndTurnsBackOn()
    {
        // Sound is toggled once, then the game restarts to check that the option was saved.
        Play("start", "sound");
        Host host = Play("start");
        Assert.Contains("GameManager/CurrentSoundText: Sound OFF", host.Screen());
        Assert.Contains("GameManager/CurrentSoundIcon: [OffSoundIcon]", host.Screen());
        var sound = host.Get<Sound>("GameManager");
        sound.mixer.GetFloat("Master", out float volume);
        // With sound off the Master volume is expected at -80; turning it back on restores 0 and
        // saves "ON".
        Assert.Equal(-80, volume);
        host.Do("sound");
        sound.mixer.GetFloat("Master", out volume);
        Assert.Equal(0, volume);
        Assert.Equal("ON", Saved().dicOptionSaveData["OPTION"].Sound);
    }

    [Fact]
    public void LevelSelectShowsTheSavedLevelsOverTwoPagesAndTheTopMenu()
    {
        Play("start");
        EditSave(s =>
        {
            s.dicStageSaveData["LV01"].LevelState = "Clear";
            s.dicStageSaveData["LV02"].LevelState = "Playing";
            s.dicPlayerSaveData["PLAYER"].IQLevel = "IQ03";
            s.dicPlayerSaveData["PLAYER"].Diamond = 42;
        });
        Host host = Play("start", "play");
        // Each child of the viewport is one page, and each page's children are level slots.
        Transform[] pages = host.Find("ScrollViewport").transform.Cast<Transform>().ToArray();
        // Twelve levels fill a first page of ten and a second of two: 1 complete, 1 current, 9
        // locked and 1 coming soon.
        Assert.Equal(new[] { 10, 2 }, pages.Select(p => p.Cast<Transform>().Count()));
        string[] slots = pages.SelectMany(p => p.Cast<Transform>()).Select(t => t.gameObject.name).ToArray();
        Assert.Equal(new[] { "CompleteLevelSlot(Clone)", "CurrentLevelSlot(Clone)" }, slots.Take(2));
        Assert.Equal(9, slots.Count(n => n == "LockedLevelSlot(Clone)"));
        Assert.Equal("CommingSoonLevelSlot(Clone)", slots.Last());
        string screen = host.Screen();
        Assert.Contains("SelectPage/Tx_ComLevelCount: 1", screen);
        Assert.Contains("SelectPage/Tx_TotalLevelCount: /12", screen);
        Assert.Contains("SelectPage/Topmenu/IQnameText: Master Detective", screen);
        Assert.Contains("SelectPage/Topmenu/DiamondText: 42", screen);

        var viewport = (RectTransform)host.Find("ScrollViewport").transform;
        host.Do("page next");
        // One page step moves the viewport 760 to the left; with only two pages the next button is
        // then disabled.
        Assert.Equal(-760, viewport.anchoredPosition.x);
        Assert.False(host.Get<Button>("SelectPage/nextPageButton").interactable);
        Assert.True(host.Get<Button>("SelectPage/prevPageButton").interactable);
        host.Do("page prev");
        Assert.Equal(0, viewport.anchoredPosition.x);
        Assert.False(host.Get<Button>("SelectPage/prevPageButton").interactable);
    }

    [Fact]
    public void PlayingALevelTakesOnlyThePasswordsDigitsAndOpensOnTheRightOne()
    {
        // Four page turns reach the last panel, where the next button can no longer be pressed.
        Host host = Play("start", "play", "level 1", "panel next", "panel next", "panel next", "panel next");
        Assert.Equal(4, host.Get<Animator>("InGamePage/DoorLockAnim").GetInteger("DoorLockPageNum"));
        Assert.False(host.Get<Button>("InGamePage/NextButtn").interactable);

        var password = host.Get<Text>("InGamePage/PasswordText");
        // The fourth key is ignored because level 1's password has only three digits.
        host.Do("key 1"); host.Do("key 2"); host.Do("key 3"); host.Do("key 4");
        Assert.Equal("123", password.text);
        host.Do("erase"); host.Do("erase"); host.Do("erase");
        // Each erased digit shows as a question mark again.
        Assert.Equal("???", password.text);
        host.Do("key 9"); host.Do("key 9"); host.Do("key 9"); host.Do("open");
        // A wrong password shows an error, plays the error sound once and leaves the result page
        // hidden.
        Assert.Contains("잘못된 비밀번호", password.text);
        Assert.Equal(1, host.Get<AudioSource>("InGamePage/ErrorSound").playCount);
        Assert.False(host.Find("ResultPage").activeSelf);

        host.Do("key 2"); host.Do("key 7"); host.Do("key 4"); host.Do("open");
        Assert.Contains("InGamePage/ResultPage/ResultText: Result", host.Screen());
        // Opening the door clears level 1 and unlocks level 2 in the saved data.
        Assert.Equal("Clear", Saved().dicStageSaveData["LV01"].LevelState);
        Assert.Equal("Playing", Saved().dicStageSaveData["LV02"].LevelState);
    }

    [Fact]
    public void ResultAddsTheLevelsIQAndGoesOnToTheNextLevelOrToAllClear()
    {
        Host host = Play("start", "play", "level 1", "key 2", "key 7", "key 4", "open", "result next");
        // Level 1 adds 5 IQ points, and level 2's placeholder shows it has four digits.
        Assert.Equal(5, Player().TotalIQPoint);
        Assert.Contains("InGamePage/bnLevelNameText: Level 2", host.Screen());
        Assert.Equal("????", host.Get<Text>("InGamePage/PasswordText").text);

        EditSave(s => s.dicStageSaveData["LV11"].LevelState = "Playing");
        // Level 11 is made playable by editing the save; its five-digit password brings the total
        // from 5 to 15.
        host = Play("start", "play", "level 11", "key 8", "key 8", "key 1", "key 6", "key 4", "open", "result next");
        Assert.Equal(15, Player().TotalIQPoint);
        // Level 11 is the last playable level, so "result next" shows the all-clear and returns to
        // level select.
        Assert.True(host.Find("AllStageClearObj").activeSelf);
        Assert.True(host.Find("SelectPage").activeSelf);
        Assert.False(host.Find("InGamePage").activeSelf);
    }

    [Fact]
    public void SolutionCostsSevenDiamondsShowsItsPagesAndElseOpensTheShop()
    {
        Host host = Play("start", "play", "level 1", "solution", "hint next");
        // The solution costs 7 of the 10 starting diamonds, leaving 3, and it also marks the level
        // cleared.
        Assert.Equal(3, Player().Diamond);
        Assert.Equal("Clear", Saved().dicStageSaveData["LV01"].LevelState);
        string screen = host.Screen();
        Assert.Contains("SolutionPage/CurPasswordText: Password : 274", screen);
        Assert.Contains("SolutionPage/SolutionIMG: [Solution/Solution02_LV01]", screen);
        // "hint next" moves to the second solution image, which is the last page.
        Assert.False(host.Get<Button>("SolutionPage/NextPageButton").interactable);

        host.Do("hint level");
        Assert.Contains("InGamePage/bnLevelNameText: Level 2", host.Screen());
        // Three diamonds are fewer than seven, so the shop opens over the level and nothing is
        // spent.
        host.Do("solution");
        Assert.True(host.Find("ChargeDiaPage").activeSelf);
        Assert.True(host.Find("InGamePage").activeSelf);
        Assert.Equal(3, Player().Diamond);
    }

    [Fact]
    public void ShopSellsOnlyWhenTheStorePays()
    {
        Host host = Play("start", "shop", "buy small");
        string screen = host.Screen();
        Assert.Contains("ChargeDiaPage/diaMideumPackName: Medium Diamond Pack", screen);
        Assert.Contains("ChargeDiaPage/diaMideumPackCount: +322", screen);
        Assert.Contains("ChargeDiaPage/diaMideumPacPrice: 2,500 won", screen);
        // While the store does not pay, buying leaves the starting 10 diamonds.
        Assert.Equal(10, Player().Diamond);

        UnityPurchasing.testStorePays = true;
        host.Do("buy medium");
        // The medium pack adds 322: 10 + 322 = 332, shown in every page's top menu.
        Assert.Equal(332, Player().Diamond);
        foreach (string page in new[] { "SelectPage", "InGamePage", "SolutionPage" })
            Assert.Equal("332", host.Get<Text>(page + "/Topmenu/DiamondText").text);
        host.Do("restore");
        // Restoring purchases does not add the pack a second time.
        Assert.Equal(332, Player().Diamond);
    }

    [Fact]
    public void AdButtonShowsAfterThirtySecondsInALevel()
    {
        // At 29 seconds the ad button is still hidden, and one more second reaches the 30-second
        // mark.
        Host host = Play("start", "play", "level 1", "wait 29");
        Assert.False(host.Find("ADSsam").activeSelf);
        host.Do("wait 1");
        Assert.True(host.Find("ADSsam").activeSelf);
    }

    [Fact]
    public void BackKeyOnAndroidAsksOnceThenQuits()
    {
        // Each escape holds the key for a few frames: a press that outlasts a frame must not quit.
        Host host = PlayOn(true, "start", "escape");
        Assert.Contains("GameManager/QuitMsgPopup/QuitMsgText: Press back again to quit.", host.Screen());
        // The quit popup hides itself within three seconds.
        host.Do("wait 3");
        Assert.False(host.Find("QuitMsgPopup").activeSelf);
        // Once the popup has gone, escape asks again instead of quitting; only a second escape
        // while it is showing makes Do report false.
        Assert.True(host.Do("escape"));
        Assert.False(host.Do("escape"));
    }

    [Fact]
    public void SharingOnFacebookAddsSevenDiamondsOnce()
    {
        Host host = Play("start", "play", "level 1", "key 2", "key 7", "key 4", "open", "share", "share");
        // The first share adds 7 (10 + 7 = 17); the second adds nothing because the share button
        // is disabled.
        Assert.Equal(17, Player().Diamond);
        Assert.False(host.Get<Button>("ResultPage/ShareOn").interactable);
    }

    [Fact]
    public void AFinishedAdAddsSevenDiamondsAndShowsTheBonus()
    {
        Host host = Play("start", "ad");
        // A finished ad adds 7 to the starting 10.
        Assert.Equal(17, Player().Diamond);
        Assert.True(host.Find("ADBonusView").activeSelf);
    }

    [Fact]
    public void BinaryCacheGivesBackTheXmlTables()
    {
        Host host = Play("start");
        XMLtoBinary xb = host.Get<XMLtoBinary>("GameManager");
        // The tables are loaded from XML, and LV03's password is set to null to check that a null
        // survives the binary round trip.
        xb.XMLdesrialize();
        xb.dicStageList["LV03"].Password = null;
        var stages = xb.dicStageList;
        var iq = xb.dicIQList;
        var strings = xb.dicStringList;
        xb.serialize();
        xb.deSerialize();
        // deSerialize replaces the dictionaries with new instances, which must still match the old
        // ones field by field.
        Assert.NotSame(stages, xb.dicStageList);
        Assert.Equivalent(stages, xb.dicStageList, true);
        Assert.Equivalent(iq, xb.dicIQList, true);
        Assert.Equivalent(strings, xb.dicStringList, true);
        Assert.Null(xb.dicStageList["LV03"].Password);
    }

    [Fact]
    public void DiamondsOfAnUnknownTypeAreNeitherAddedNorUsed()
    {
        GameManager gm = Play("start").Get<GameManager>("GameManager");
        // An unknown diamond type is refused for both adding and spending, and the balance stays
        // 10 in memory and on disk.
        Assert.False(gm.AddDiamond("Gift", 5));
        Assert.False(gm.UseDiamond("Gift", 5));
        Assert.Equal(10, gm.SDB.dicPlayerSaveData["PLAYER"].Diamond);
        Assert.Equal(10, Player().Diamond);
    }
}
