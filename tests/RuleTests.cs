using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests : Play
{
    static bool Up(string name) => Find(name).activeInHierarchy;

    // Gate: the version passes when major, then minor, then patch is higher, numerically (1.10.0 > 1.9.5), or equal.
    [Theory]
    [InlineData("1.0.0", "2.0.0", true)]
    [InlineData("2.0.0", "1.9.9", false)]
    [InlineData("1.2.3", "1.2.4", true)]
    [InlineData("1.2.3", "1.2.2", false)]
    [InlineData("1.9.5", "1.10.0", true)]
    [InlineData("1.10.0", "1.9.5", false)]
    [InlineData("1.2.3", "1.2.3", true)]
    public void VersionCheck(string minimum, string current, bool passes)
    {
        ZalrelixNetworkCheck gate = new GameObject("Gate").AddComponent<ZalrelixNetworkCheck>();
        MethodInfo check = typeof(ZalrelixNetworkCheck).GetMethod("CheckCurrentCanStart", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.Equal(passes, check.Invoke(gate, new object[] { minimum, current }));
    }

    // Gate: the JSON helpers round-trip the switches, read a number as its text and throw on non-JSON.
    [Fact]
    public void SwitchJson()
    {
        Dictionary<string, string> switches = new Dictionary<string, string> { { "key1", "ON" }, { "tip", "官网+<" } };
        Assert.Equal(switches, ZalrelixNetworkCheck.JsonStringToDictionary(ZalrelixNetworkCheck.DictionaryToJsonString(switches)));
        Assert.Equal("5", ZalrelixNetworkCheck.JsonStringToDictionary("{\"miniVersion\":5}")["miniVersion"]);
        Assert.ThrowsAny<Exception>(() => ZalrelixNetworkCheck.JsonStringToDictionary("not json"));
    }

    // Controller.GetValue: a JSON array as strings; bad or empty JSON gives the default's values.
    [Fact]
    public void GetValueFallback()
    {
        Assert.Equal(new[] { "1", "a" }, Controller.GetValue("[1,\"a\"]", "[3]"));
        Assert.Equal(new[] { "3" }, Controller.GetValue("not json", "[3]"));
        Assert.Equal(new[] { "3" }, Controller.GetValue("", "[3]"));
    }

    // PrefInfo: a missing total is seeded from the level's finished flags of that mode (hardest: levels 1 to 54).
    [Fact]
    public void TotalSeededFromFinished()
    {
        foreach (int level in new[] { 1, 54, 55 })
        {
            PlayerPrefs.SetInt("LevelFinished_hardest_" + level, 1);
        }
        new GameObject("C").AddComponent<Controller>().FetchTotalUnlockedLevel();
        Assert.Equal(2, PlayerPrefs.GetInt("TotalUnlockedLevel_hardest"));
        Assert.Equal(0, PlayerPrefs.GetInt("TotalUnlockedLevel_normal", -1));
    }

    // PrefInfo: only a level's first finish adds to the total; the best medals are kept per level and summed per chapter.
    [Fact]
    public void FinishAndMedals()
    {
        OpenLevel(1);
        string[] finish = { "swipe -3 1 3 1", "touch Block Star", "wait 1.5" };
        Input(finish);
        Input("tap ResultPanel Retry", "wait 1");
        Input(finish);
        Assert.True(Up("ResultPanel"));
        Assert.Equal(1, PlayerPrefs.GetInt("TotalUnlockedLevel_normal"));
        Assert.Equal(3, PlayerPrefs.GetInt("Star_normal_1"));
        PrefInfo.SetStar(28, GameMode.normal, 2);
        PrefInfo.SetStar(28, GameMode.normal, 1);
        PrefInfo.SetStar(29, GameMode.normal, 1);
        Assert.Equal(5, PrefInfo.GetTotalStarForChapter(1, GameMode.normal));
        Assert.Equal(1, PrefInfo.GetTotalStarForChapter(2, GameMode.normal));
    }

    // BackButton: Escape on the result pops it alone (its Close inside pops nothing), a second Escape waits for the close; then the game, then Exit.
    [Fact]
    public void BackStack()
    {
        OpenLevel(1);
        Input("swipe -3 1 3 1", "touch Block Star", "wait 1.5", "key escape", "key escape", "wait 1");
        Assert.False(Up("ResultPanel"));
        Assert.True(Up("GameController"));
        Assert.Equal("<color=#878787>00</color>2", Get<Text>("LevelText").text);
        Input("key escape", "wait 1");
        Assert.True(Up("Menu"));
        Assert.False(Up("Exit"));
        Input("key escape");
        Assert.True(Up("Exit"));
    }
}
