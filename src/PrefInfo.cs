/*
 * Keeps the player's progress and settings in PlayerPrefs. Per-level values use keys made of a
 * name, the mode's enum name and the level number, while counts and flags live under fixed keys. A
 * missing key reads as 0, false or an empty string, so a fresh player has no finished levels,
 * medals, hints, skips or premium.
 */
using UnityEngine;

/// <summary>The player's saved progress and settings, over PlayerPrefs.</summary>
public static class PrefInfo
{
    /// <summary>
    /// Indexed by the mode's int value, which matches the GetNames order when the enum's values run
    /// 0, 1, 2 and so on.
    /// </summary>
    public static string[] modeName = System.Enum.GetNames(typeof(GameMode));

    static string LevelKey(string name, int level, GameMode mode)
    {
        // E.g. LevelKey("Star", 3, GameMode.normal) gives "Star_normal_3".
        return name + "_" + modeName[(int)mode] + "_" + level;
    }

    public static string GetLastUnlockedLevelsData()
    {
        return PlayerPrefs.GetString("LastUnlockedLevelsData", "");
    }

    public static string GetLastPlayerPassedData()
    {
        return PlayerPrefs.GetString("LastPlayerPassedData", "");
    }

    public static int GetTotalUnlockedLevel(GameMode mode)
    {
        // A missing key gives 0, so MenuController.SelectLevel then allows level 1 only.
        return PlayerPrefs.GetInt("TotalUnlockedLevel_" + modeName[(int)mode], 0);
    }

    public static void SetTotalUnlockedLevel(int value, GameMode mode)
    {
        PlayerPrefs.SetInt("TotalUnlockedLevel_" + modeName[(int)mode], value);
    }

    public static int GetTotalFinishedLevel(GameMode mode)
    {
        int total = 0;
        // IsThisLevelUnlocked reads the LevelFinished flag, so this counts the levels from 1 to
        // the mode's total that SetLevelFinished marked.
        for (int level = 1; level <= Controller.GetTotalLevel(mode); level++)
        {
            if (IsThisLevelUnlocked(level, mode))
                total++;
        }
        return total;
    }

    public static bool IsThisLevelUnlocked(int level, GameMode mode)
    {
        return PlayerPrefs.GetInt(LevelKey("LevelFinished", level, mode), 0) == 1;
    }

    public static void SetLevelFinished(int level, GameMode mode)
    {
        PlayerPrefs.SetInt(LevelKey("LevelFinished", level, mode), 1);
    }

    /// <summary>Forgets a level's finished flag, medals and free-hint flag.</summary>
    public static void ClearLevel(int level, GameMode mode)
    {
        // The mode's unlocked total and selected level are left as they are.
        PlayerPrefs.DeleteKey(LevelKey("LevelFinished", level, mode));
        PlayerPrefs.DeleteKey(LevelKey("Star", level, mode));
        PlayerPrefs.DeleteKey(LevelKey("ReceivedFreeHint", level, mode));
    }

    public static int GetStar(int level, GameMode mode)
    {
        return PlayerPrefs.GetInt(LevelKey("Star", level, mode), 0);
    }

    /// <summary>Keeps the best medal count.</summary>
    public static void SetStar(int level, GameMode mode, int star)
    {
        // Only raises the count: with 2 saved, SetStar 1 keeps 2, and with nothing saved any count
        // above 0 is stored.
        if (star > GetStar(level, mode))
            PlayerPrefs.SetInt(LevelKey("Star", level, mode), star);
    }

    /// <summary>Best medals of a chapter's levels; chapter is 1-based.</summary>
    public static int GetTotalStarForChapter(int chapter, GameMode mode)
    {
        int perChapter = Controller.GetTotalLevelPerChapter(mode);
        int total = 0;
        // With 20 levels per chapter, chapter 2 covers levels 21 to 40.
        for (int level = (chapter - 1) * perChapter + 1; level <= chapter * perChapter; level++)
        {
            total += GetStar(level, mode);
        }
        return total;
    }

    public static bool GetReceivedFreeHint(int level, GameMode mode)
    {
        return PlayerPrefs.GetInt(LevelKey("ReceivedFreeHint", level, mode), 0) == 1;
    }

    public static void SetReceivedFreeHint(int level, GameMode mode)
    {
        PlayerPrefs.SetInt(LevelKey("ReceivedFreeHint", level, mode), 1);
    }

    public static void SetSelectedLevel(int level, GameMode mode)
    {
        PlayerPrefs.SetInt("SelectedLevel_" + modeName[(int)mode], level);
    }

    public static int GetTotalHint()
    {
        return PlayerPrefs.GetInt("TotalHint", 0);
    }

    public static void SetTotalHint(int value)
    {
        PlayerPrefs.SetInt("TotalHint", value);
    }

    public static int GetTotalSkip()
    {
        return PlayerPrefs.GetInt("TotalSkip", 0);
    }

    public static void SetTotalSkip(int value)
    {
        PlayerPrefs.SetInt("TotalSkip", value);
    }

    public static void SetPremium(bool premium)
    {
        // Stored as 1 or 0; IsUsingAd reads 0, or the missing key, as ads on.
        PlayerPrefs.SetInt("Premium", premium ? 1 : 0);
    }

    public static bool IsUsingAd()
    {
        return PlayerPrefs.GetInt("Premium", 0) == 0;
    }

    public static int GetHardestModePhase()
    {
        // Reads 0 until SetHardestModePhase stores another phase.
        return PlayerPrefs.GetInt("HardestModePhase", 0);
    }

    public static void SetHardestModePhase(int phase)
    {
        PlayerPrefs.SetInt("HardestModePhase", phase);
    }

    public static bool GetFacebookService()
    {
        // True only when the stored value is exactly 1.
        return PlayerPrefs.GetInt("FacebookService", 0) == 1;
    }

    public static int GetFacebookServiceLevel()
    {
        return PlayerPrefs.GetInt("FacebookServiceLevel", 0);
    }

    public static int GetFacebookServiceFrequent()
    {
        return PlayerPrefs.GetInt("FacebookServiceFrequent", 0);
    }
}
