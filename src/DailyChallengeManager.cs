using System;
using UnityEngine;

/// <summary>The daily challenge: a new day every Controller.dailyWaitTime hours clears its progress.</summary>
public class DailyChallengeManager : MonoBehaviour
{
    public void SetUp()
    {
        string start = PlayerPrefs.GetString("DailyChallengeStartTime", "");
        if (start == "" || (DateTime.Now - new DateTime(long.Parse(start))).TotalHours >= Controller.dailyWaitTime)
        {
            StartNewDay();
        }
    }

    void StartNewDay()
    {
        PlayerPrefs.SetString("DailyChallengeStartTime", DateTime.Now.Ticks.ToString());
        PrefInfo.SetTotalUnlockedLevel(0, GameMode.challenge);
        for (int level = 1; level <= Controller.GetTotalLevel(GameMode.challenge); level++)
        {
            PrefInfo.ClearLevel(level, GameMode.challenge);
            PlayerPrefs.DeleteKey("DailyChallengePassed_" + level);
        }
    }

    /// <summary>Records the day's passed level under its own key, not PrefInfo's finished flag.</summary>
    public void UnlockLevel(LevelData levelData)
    {
        PlayerPrefs.SetInt("DailyChallengePassed_" + levelData.level, 1);
    }
}
