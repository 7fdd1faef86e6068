/*
 * Drives the game through scripted input and checks the menu side of it: how start-up reads and
 * seeds saved data, the first level's screen, locked modes, Escape and Back, the premium and
 * sign-in popups, quitting, and the daily challenge reset. Each test first writes PlayerPrefs or
 * static Controller state, then calls StartGame or OpenLevel, which read that state. It then feeds
 * Input lines such as "tap Panel Button", "key escape" or "wait seconds". Results are read back
 * from active objects, screen and Text contents, PlayerPrefs, and the sound manager's AudioSource.
 */
using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    /// <summary>
    /// activeInHierarchy is true only when the object and all of its parents are active, so a panel
    /// under a hidden parent counts as down.
    /// </summary>
    static bool Up(string name) => Find(name).activeInHierarchy;

    static string Music()
    {
        AudioSource music = Find("SoundManager").GetComponent<AudioSource>();
        // Gives null while the music is stopped, so a comparison with a clip name also checks that
        // the music is playing.
        return music.isPlaying ? music.clip.name : null;
    }

    static string MusicAfterLevelOf(int mode)
    {
        // This plays a level of the mode and returns to the menu; the menu music is read after
        // that return. For example, mode 3 gives "halloweenTheme" and mode 5 gives "jinglebell".
        Input("tap Menu SelectMode " + mode, "tap Menu SelectLevel 1", "wait 1", "tap GameUI Back", "wait 1");
        return Music();
    }

    // Saved data read (bad thresholds: the default), totals seeded only where missing, menu and music, daily set up.
    [Fact]
    public void GameStart()
    {
        // An unparsable threshold list; together with the cleared list below, the assertion shows
        // that start-up refills the defaults 30, 60 … 270.
        PlayerPrefs.SetString("LastUnlockedLevelsData", "not json");
        // The number 7 comes back as the string "7".
        PlayerPrefs.SetString("LastPlayerPassedData", "[7]");
        PlayerPrefs.SetInt("TotalUnlockedLevel_normal", 5);
        // Without this clear, values left from earlier runs in the static list could satisfy the
        // assertion without start-up writing anything.
        Controller.hardestModeUnlockedLevels.Clear();
        StartGame();
        Assert.Equal(new[] { 30, 60, 90, 120, 150, 180, 210, 240, 270 }, Controller.hardestModeUnlockedLevels);
        Assert.Equal(new[] { "7" }, Controller.Instance.hardestPlayerPassedTotal);
        // json_daily is set before the call with an unparsable argument, and the result "3"
        // matches it, not the argument.
        Controller.Instance.json_daily = "[3]";
        Controller.Instance.SetUpPlayerPassedDataDaily("not json");
        Assert.Equal(new[] { "3" }, Controller.Instance.dailyPlayerPassedTotal);
        // The seeded normal total of 5 stays, while the missing christmas total is created.
        Assert.Equal(5, PlayerPrefs.GetInt("TotalUnlockedLevel_normal"));
        Assert.True(PlayerPrefs.HasKey("TotalUnlockedLevel_christmas"));
        Assert.True(Up("Menu"));
        // The menu shows the seeded total against 560 levels.
        Assert.Contains("5/560", Screen);
        Assert.Equal("theme", Music());
        Assert.True(PlayerPrefs.HasKey("DailyChallengeStartTime"));
        Assert.Equal("halloweenTheme", MusicAfterLevelOf(3));
        Assert.Equal("jinglebell", MusicAfterLevelOf(5));
    }

    // Level number, mode name, theme and background; the first normal level's tutorial shows once.
    [Fact]
    public void OpenFirstLevel()
    {
        StartGame();
        Input("tap Menu SelectLevel 1", "wait 1");
        Assert.True(Up("Mode1Tutorial"));
        // Level 1 is padded to three digits, with the two leading zeros in grey.
        Assert.Equal("<color=#878787>00</color>1", Get<Text>("LevelText").text);
        Assert.Equal("普通", Get<Text>("ModeNameText").text);
        Assert.True(Up("Theme_normal"));
        Assert.Equal(Controller.Instance.backGroundColors[0], Get<Image>("Background").color);
        // The second opening of level 1 must not show the tutorial again.
        Input("tap MessagePanel Close", "tap GameUI Back", "wait 1", "tap Menu SelectLevel 1", "wait 1");
        Assert.True(Up("GameController"));
        Assert.False(Up("Mode1Tutorial"));
    }

    /// <summary>
    /// Checks that the level did not open and that closing the lock message leads back to the menu.
    /// </summary>
    void Locked(int mode, string text)
    {
        Input("tap Menu SelectMode " + mode, "tap Menu SelectLevel 1", "wait 1");
        Assert.Contains(text, Screen);
        Assert.False(Up("GameController"));
        Input("tap MessagePanel Close");
        Assert.True(Up("Menu"));
    }

    // Halloween locked below 2 normal levels, challenge below 161; the lock message, then the menu.
    [Fact]
    public void LockedModes()
    {
        // A total of 1 is below Halloween's requirement of 2, so mode 3 is locked.
        PlayerPrefs.SetInt("TotalUnlockedLevel_normal", 1);
        StartGame();
        Locked(3, ">1 关");
        PrefInfo.SetTotalUnlockedLevel(160, GameMode.normal);
        Locked(2, ">161 关");
        Input("tap Menu SelectMode 3", "tap Menu SelectLevel 1", "wait 1");
        Assert.True(Up("GameController") && Up("Theme_halloween"));
        Assert.Equal("万圣节", Get<Text>("ModeNameText").text);
        Assert.Equal(Controller.Instance.backGroundColors[Controller.halloweenModeID], Get<Image>("Background").color);
    }

    // Escape closes an open hint panel first, then leaves the level, as Back does; a premium milestone opens the panel once.
    [Fact]
    public void BackToMenu()
    {
        PlayerPrefs.SetInt("TotalUnlockedLevel_normal", 100);
        // 100 unlocked levels make level 95 reachable.
        OpenLevel(95);
        // The first Escape only closes the hint panel; the test then checks that the level is
        // still running and accepts input.
        Input("tap GameUI ShowHintPanel", "key escape", "wait 1");
        Assert.False(Up("HintPanel"));
        Assert.True(Up("GameController") && Get<GameUI>("GameUI").canPress);
        Input("key escape", "wait 1");
        Assert.True(Up("Menu"));
        Assert.False(Up("GameController") || Up("GameUI"));
        // With 100 unlocked, the flags for levels 30 and 90 are set and those for 150 and 200 are
        // not.
        Assert.Equal(new[] { 0, 0, 1, 1 }, new[] { 200, 150, 90, 30 }.Select(l => PlayerPrefs.GetInt("DidShowPremiumOnLevel_" + l)));
        Assert.True(Up("PremiumPanel"));
        // Leaving the level again must not reopen the premium panel.
        Input("key escape", "wait 0.5", "tap Menu SelectLevel 95", "wait 1", "tap GameUI Back", "wait 1");
        Assert.True(Up("Menu"));
        Assert.False(Up("GameController") || Up("PremiumPanel"));
    }

    // The price shows; an unpaid purchase closes the popup, keeps ads and offline shows the tip; Escape closes it.
    [Fact]
    public void Premium()
    {
        StartGame();
        Input("tap PremiumPanel Active");
        Assert.Contains("¥18.00", Screen);
        // Offline before the purchase, so the purchase stays unpaid: ads remain on and the
        // connection tip shows.
        Application.internetReachability = NetworkReachability.NotReachable;
        Input("tap PremiumPanel GetPremium", "wait 0.5");
        Assert.False(Up("PremiumPanel"));
        Assert.True(PrefInfo.IsUsingAd());
        Assert.True(Up("ConnectionTip"));
        // The panel is reopened through Active, then closed by Escape instead of a button.
        Input("tap MessagePanel Close", "tap PremiumPanel Active", "key escape", "wait 0.5");
        Assert.False(Up("PremiumPanel"));
    }

    // Escape at the menu opens Exit; Close or Escape closes it.
    [Fact]
    public void ExitPopup()
    {
        StartGame();
        Input("key escape");
        Assert.True(Up("Exit"));
        Input("tap Exit Close", "wait 0.5");
        Assert.False(Up("Exit"));
        Input("key escape");
        Assert.True(Up("Exit"));
        Input("key escape", "wait 0.5");
        Assert.False(Up("Exit"));
    }

    // Quit ends the example program's process before its next input line.
    [Fact]
    public void ExitQuit()
    {
        // A separate process is used because the quit ends the whole process, and the exit code
        // can only be checked from outside it.
        Process example = Process.Start(new ProcessStartInfo("dotnet", "Example.dll open")
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        });
        // Every line ends with a newline; closing the input afterwards gives the program an end of
        // input.
        example.StandardInput.Write("wait 2.5\nkey escape\ntap Exit Quit\nshow\n");
        example.StandardInput.Close();
        // Reading all output before WaitForExit keeps a full output pipe from blocking the child.
        string output = example.StandardOutput.ReadToEnd();
        example.WaitForExit();
        Assert.Contains("> tap Exit Quit", output);
        // The program echoes each line it runs with "> ". A missing "show" echo proves that it
        // stopped right after the quit.
        Assert.DoesNotContain("> show", output);
        Assert.NotEqual(0, example.ExitCode);
    }

    // Offline the sign-in shows the connection message, online the sign-in panel.
    [Fact]
    public void SignIn()
    {
        StartGame();
        // Reachability is a static setting; it is set back online before the second tap.
        Application.internetReachability = NetworkReachability.NotReachable;
        Input("tap Controller OpenSignPanel");
        Assert.True(Up("ConnectionTip"));
        Assert.False(Up("SignIn"));
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Input("tap MessagePanel Close", "tap Controller OpenSignPanel");
        Assert.True(Up("SignIn"));
    }

    /// <summary>
    /// Sets the challenge start time hoursAgo hours in the past, seeds challenge progress, then
    /// starts the game. When kept is false, the total must drop to 0, both keys must be removed and
    /// the start time must be renewed to within the last hour. For example, hoursAgo 25 resets the
    /// start time to about now, so the age is under one hour and the third check gives false.
    /// </summary>
    static void Day(double hoursAgo, bool kept)
    {
        PlayerPrefs.SetString("DailyChallengeStartTime", DateTime.Now.AddHours(-hoursAgo).Ticks.ToString());
        PlayerPrefs.SetInt("TotalUnlockedLevel_challenge", 3);
        PrefInfo.SetLevelFinished(1, GameMode.challenge);
        PlayerPrefs.SetInt("DailyChallengePassed_1", 1);
        StartGame();
        Assert.Equal(kept ? 3 : 0, PlayerPrefs.GetInt("TotalUnlockedLevel_challenge"));
        Assert.Equal(kept, PlayerPrefs.HasKey("LevelFinished_challenge_1") && PlayerPrefs.HasKey("DailyChallengePassed_1"));
        Assert.Equal(kept, DateTime.Now.Ticks - long.Parse(PlayerPrefs.GetString("DailyChallengeStartTime")) > TimeSpan.TicksPerHour);
    }

    // 24 h after the last start a new day clears the challenge progress; within 24 h it stays.
    [Fact]
    public void DailyChallenge()
    {
        Day(25, false);
        // Runs after the reset above in the same test; 23 hours is under a day, so the seeded
        // progress stays and the 23-hour age passes the one-hour check.
        Day(23, true);
    }
}
