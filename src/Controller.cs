/*
 * Runs app startup and the switch between the menu and gameplay, and holds static per-mode tables
 * that other code indexes by casting a GameMode to int. Awake publishes the static Instance, and
 * Start runs a coroutine that loads the hardest-mode unlocked-level list and the passed-player
 * list from saved JSON, seeds missing per-mode unlocked-level prefs, builds the menu and then sets
 * up the daily challenge manager. ActiveGame locks event and challenge modes behind normal-mode
 * progress and otherwise hands the level to PrepareGame. PrepareMenu goes the other way and, after
 * a played level, can open the premium panel at level milestones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Controller : MonoBehaviour
{
    public string json;
    public string json_daily;

    public string defaultUnlockedLevelsJson;
    public static int[] totalLevelPerChapterList = new int[] { 28, 6, 18, 16, 0, 16 };
    public static int[] totalChapterList = new int[] { 20, 9, 1, 2, 0, 2 };
    /// <summary>
    /// The three per-mode arrays hold TOTAL_MODE entries each, and in every position totalLevelList
    /// equals levels per chapter times chapters: 28 × 20 = 560, 6 × 9 = 54, 16 × 2 = 32.
    /// </summary>
    public static int[] totalLevelList = new int[] { 560, 54, 18, 32, 0, 32 };
    public static string[] chapterNames = new string[] { "普通", "章节", "每日", "万圣节", "海洋", "圣诞节" };
    public static int TOTAL_MODE = 6;
    public static int EVENT_MODE_UNLOCK_LEVEL = 2;
    public static double dailyWaitTime = 24;
    /// <summary>
    /// These IDs index themeMaterials and backGroundColors past the normal-mode chapter entries, so
    /// both arrays need at least 39 elements for index 38 to resolve.
    /// </summary>
    public static int hardestModeID = 35;
    public static int dailyModeID = 36;
    public static int halloweenModeID = 37;
    public static int christmasID = 38;
    /// <summary>
    /// Static list filled from JSON during startup and read by position through
    /// GetHardestLevelModeUnlockedLevel.
    /// </summary>
    public static List<int> hardestModeUnlockedLevels = new List<int>();
    public Material[] themeMaterials;
    public Color[] themeMedalColors;
    public Color[] backGroundColors;
    public static string storeLink = "https://social.example/cutgame";
    public static string storeLink_IOS = "https://itunes.apple.com/cn/app/%E5%88%87%E4%B8%80%E5%88%87/id1448092998";
    public static string fanpageLink = "https://social.example/cutgame";
    public static int versionCode = 47;

    public static bool TEST_MODE = false;
    public static bool TEST_MODE_HINT = false;
    public static bool TEST_FUNCTION_MODE = false;

    public static string[,] congratTexts = new string[3,5] {
        {
            "你能做的更好的",
            "好吧，再试一次",
            "再试试",
            "真的吗？",
            "不咋样"
        },
        {
            "很好",
            "还需要努力",
            "加油",
            "不错",
            "好"
        },
        {
            "非常好",
            "哇，太棒了",
            "完美",
            "加把劲",
            "切的好"
        }
    };

    public static Controller Instance { get; set; }

    [SerializeField]
    public MenuController menuController;
    [SerializeField]
    public GameController gameController;
    public MessagePanel messagePanel;
    public GameObject title;
    public PremiumPanel premiumPanel;

    public GameMode currentGameMode;
    public DailyChallengeManager dailyChallengeManager;
    public CloudSavingPanel cloudSavingPanel;

    public SignIn signIn;
    public bool isShowLogoText;
    /// <summary>
    /// Replaced wholesale by SetUpPlayerPassedData, which falls back to the json field when the
    /// saved data can't be parsed; dailyPlayerPassedTotal works the same way with json_daily.
    /// </summary>
    public List<string> hardestPlayerPassedTotal = new List<string>();
    public PresentBox presentBox;
    public PresentBox presentBoxMenu;
    public List<string> dailyPlayerPassedTotal = new List<string>();
    public List<int> tutorialLevelList = new List<int>();
    public bool adState = true;

    private void Awake()
	{
        Application.targetFrameRate = 60;
        // Set in Awake so the static reference exists before any Start runs, including this
        // object's DelayStart.
        Instance = this;
        Umeng.Analytics.StartWithAppKeyAndChannelId("UMENG_APP_KEY", "oppo");
        Umeng.Analytics.SetLogEnabled(false);
    }

    private void Start()
    {
        StartCoroutine(DelayStart());
        
    }

    IEnumerator DelayStart()
    {
        title.SetActive(true);
        yield return new WaitForSeconds(0.05f);

        try
        {
            // The saved list is parsed with defaultUnlockedLevelsJson as the fallback. The try
            // keeps a failure, such as int.Parse meeting a non-numeric entry, from stopping the
            // coroutine, but a throw here also skips loading the passed-player data.
            SetHardestLevelModeUnlockedLevel(GetValue(PrefInfo.GetLastUnlockedLevelsData(), defaultUnlockedLevelsJson));
            SetUpPlayerPassedData(PrefInfo.GetLastPlayerPassedData());
        }
        catch
        {
            Debug.Log("LOI 2412412512");
        }
        yield return null;
        FetchTotalUnlockedLevel();
        title.SetActive(true);
        if (!CheckBundleId())
        {
        }
        // first: true skips the premium milestone check, which reads
        // gameController.selectedLevelData from a played level.
        PrepareMenu(first: true);
        yield return null;

        // The daily challenge manager is set up only after the menu has been prepared.
        dailyChallengeManager.SetUp();
        System.GC.Collect();
    }

    public void FetchTotalUnlockedLevel()
    {
        // Only modes with no TotalUnlockedLevel_ key are seeded from the finished-level count, so
        // existing values are never overwritten. PrefInfo.modeName needs at least TOTAL_MODE
        // entries.
        for(int i = 0; i < TOTAL_MODE; i++)
        {
            GameMode mode = (GameMode)i;
            if (!PlayerPrefs.HasKey("TotalUnlockedLevel_" + PrefInfo.modeName[i]))
            {
                PrefInfo.SetTotalUnlockedLevel(PrefInfo.GetTotalFinishedLevel(mode), mode);
            } 
        }      
    }

    public bool CheckBundleId()
    {
        Debug.Log("BUNDLLE: " + Application.identifier);
        // ToLower makes the identifier comparison case-insensitive.
        if (Application.identifier.ToLower().Equals("com.zalrelixstudio.cutit"))
            return true;
        return false;
    }

    public void PrepareMenu(bool first = false)
    {
        // The music follows the menu's selected mode. If reading it throws, the default theme
        // plays instead.
        try
        {
            if (MenuController.Instance.currentSelectedMode.Equals(GameMode.halloween))
            {
                SoundManager.Instance.PlayMusic(SFX.halloweenTheme);
            }
            else if (MenuController.Instance.currentSelectedMode.Equals(GameMode.christmas))
            {
                SoundManager.Instance.PlayMusic(SFX.jinglebell);
            }
            else
            {
                SoundManager.Instance.PlayMusic(SFX.theme);
            }
        }
        catch
        {
            SoundManager.Instance.PlayMusic(SFX.theme);
        }
        // The menu is cleaned, shown and set up before the game view is hidden.
        // gameController.Clean is wrapped so that a failure there does not block the premium check
        // below.
        menuController.Clean();
        menuController.Show();
        menuController.SetUp();
        gameController.ui.Hide();
        gameController.Hide();
        
        try
        {
            gameController.Clean();
        }
        catch
        {
            Debug.Log("ERROR 1012412");
        }

        if (!first && PrefInfo.IsUsingAd())
        {
            int currentLevel = gameController.selectedLevelData.level;
            // Must stay in descending order for the flagging loop below to mark the right
            // milestones.
            int[] levels = new int[] { 200,150,90,30 };
            for (int i = 0; i < levels.Length; i++)
            {
                
                // Levels are checked from highest to lowest. The first milestone reached and not
                // yet flagged marks itself and every lower milestone as shown. For example, at
                // level 95, 200 and 150 are not reached, so 90 and 30 are both flagged, the premium
                // panel opens once, and later passes find nothing new.
                if (currentLevel >= levels[i] && PlayerPrefs.GetInt("DidShowPremiumOnLevel_"+ levels[i], 0) ==0)
                {
                    for(int j=i; j < levels.Length; j++)
                    {
                        PlayerPrefs.SetInt("DidShowPremiumOnLevel_" + levels[j], 1);
                    }
                    premiumPanel.Active();
                }
            }
        }
    }

    public static int GetVersionCode()
    {
        return versionCode;
    }

    /// <summary>
    /// Polls once per frame until the message panel is closed, then restarts the menu with
    /// HotStart.
    /// </summary>
    IEnumerator WaitForMessage()
    {
        GameObject panel = messagePanel.gameObject;
        while (panel.activeSelf)
        {
            yield return null;
        }
        menuController.HotStart();
    }

    public void ActiveGame(LevelData levelData)
    {
        // With EVENT_MODE_UNLOCK_LEVEL = 2, a normal-mode unlocked total of 1 or less blocks
        // Halloween and Christmas, and 2 lets them through. The message shows the same value minus
        // one.
        if (levelData.mode.Equals(GameMode.halloween) || levelData.mode.Equals(GameMode.christmas))
        {
            if (PrefInfo.GetTotalUnlockedLevel(GameMode.normal) <= (EVENT_MODE_UNLOCK_LEVEL - 1))
            {
                Instance.messagePanel.SetUp("<size=15><color=#686868>在普通模式中</color></size>\n " +
                                            "通过<size=22><color=#FFAA3B>" + (EVENT_MODE_UNLOCK_LEVEL - 1) + " 关</color></size>" +
                                            "<size=15><color=#686868>\n可以解锁该章节</color></size>", "稍后继续", "感谢");
                Instance.messagePanel.Active();

                StartCoroutine(WaitForMessage());
                // Returning here keeps the game closed. WaitForMessage brings the menu back once
                // the player dismisses the panel.
                return;
            }
        }

        if (levelData.mode.Equals(GameMode.challenge))
        {
            // Challenge mode needs more than 160 normal levels unlocked. The 161 in the message
            // text is written out separately, so both numbers must change together.
            if (PrefInfo.GetTotalUnlockedLevel(GameMode.normal) <= 160)
            {
                Instance.messagePanel.SetUp("<size=15><color=#686868>在普通模式中</color></size>\n " +
                                            "通过<size=22><color=#FFAA3B>161 关</color></size>" +
                                            "<size=15><color=#686868>\n可以解锁该章节</color></size>", "稍后继续", "感谢");
                Instance.messagePanel.Active();

                StartCoroutine(WaitForMessage());
                return;
            }
        }

        SoundManager.Instance.PlaySFX(SFX.openGame, 1f);
        menuController.Hide();
        gameController.Show();
        gameController.ui.Show();
        // The game view and its UI are shown before the level is set up, and CheckStuck runs last,
        // once the level exists.
        PrepareGame(levelData);
        FacebookManager.Instance.LogLevel(levelData.level, levelData.mode);
        gameController.CheckStuck();
    }

    public void PrepareGame(LevelData levelData)
    {
        FireBaseManager.Instance.LogLevel(levelData.level, levelData.mode);
        SoundManager.Instance.PauseMusic();
        PrefInfo.SetSelectedLevel(levelData.level, levelData.mode);
        // Clean runs before SetUp so the new level starts from a cleared game controller; the ad
        // check comes after setup.
        gameController.Clean();
        gameController.SetUp(levelData);
        gameController.CheckAd();
    }

    /// <summary>
    /// An out-of-range mode index is caught and yields 0, so an int value of 6 or more returns 0
    /// instead of throwing. GetTotalLevel and GetTotalChapter below follow the same pattern.
    /// </summary>
    public static int GetTotalLevelPerChapter(GameMode mode)
    {
        int total = 0;
        try
        {
            total = totalLevelPerChapterList[(int)mode];
        }
        catch
        {
            total = 0;
        }
        return total;
    }

    public void OpenSignPanel()
    {
        // When offline, a connection message is shown instead of the sign-in panel.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Instance.messagePanel.Connection();
            Instance.messagePanel.Active();
        }
        else
        {
            signIn.Active();
        }
    }

    

    public static int GetTotalLevel(GameMode mode)
    {
        int total = 0;
        try
        {
            total = totalLevelList[(int)mode];
        }
        catch
        {
            total = 0;
        }
        return total;
    }

    public static int GetTotalChapter(GameMode mode)
    {
        int total = 0;
        try
        {
            total = totalChapterList[(int)mode];
        }
        catch
        {
            total = 0;
        }
        return total;
    }

    /// <summary>
    /// Normal mode uses chapter as the index without a bounds check, so it must fit
    /// backGroundColors. The other listed modes use their fixed IDs, and any other mode gets entry
    /// 0.
    /// </summary>
    public Color GetBackGroundColor(int chapter, GameMode mode)
    {
        if (mode.Equals(GameMode.normal))
        {

            return backGroundColors[chapter];
        }
        else if (mode.Equals(GameMode.hardest))
        {
            return backGroundColors[hardestModeID];
        }
        else if (mode.Equals(GameMode.challenge))
        {
            return backGroundColors[dailyModeID];
        }
        else if (mode.Equals(GameMode.halloween))
        {
            return backGroundColors[halloweenModeID];
        }
        else if (mode.Equals(GameMode.christmas))
        {
            return backGroundColors[christmasID];
        }
        return backGroundColors[0];
    }

    /// <summary>
    /// Passes chapter 0, which changes the result only for normal mode.
    /// </summary>
    public Color GetThemeColor(GameMode mode)
    {
        return GetThemeColor(0, mode);
    }

    /// <summary>
    /// Uses the same mode-to-index mapping as GetBackGroundColor, but reads from themeMaterials.
    /// </summary>
    public Color GetThemeColor(int chapter, GameMode mode)
    {
        if (mode.Equals(GameMode.normal))
        {

            return themeMaterials[chapter].color;
        }
        else if (mode.Equals(GameMode.hardest))
        {
            return themeMaterials[hardestModeID].color;
        }
        else if (mode.Equals(GameMode.challenge))
        {
            return themeMaterials[dailyModeID].color;
        }
        else if (mode.Equals(GameMode.halloween))
        {
            return themeMaterials[halloweenModeID].color;
        }
        else if (mode.Equals(GameMode.christmas))
        {
            return themeMaterials[christmasID].color;
        }
        return themeMaterials[0].color;
    }

    public void SetUpPlayerPassedData(string value)
    {
        Debug.Log("DONE SETTING Data");
        hardestPlayerPassedTotal = GetValue(value, json);
    }

    public void SetUpPlayerPassedDataDaily(string value)
    {
        Debug.Log("DONE SETTING Data");        
        dailyPlayerPassedTotal = GetValue(value, json_daily);
    }

    /// <summary>
    /// Parses a JSON array and converts each element to a string, so "[3,5]" gives "3" and "5". On
    /// any exception it parses defaultValue instead. The json parameter hides the instance field of
    /// the same name.
    /// </summary>
    public static List<string> GetValue(string json, string defaultValue)
    {
        List<string> tempValue = new List<string>();
        try
        {
            LitJson.JsonData data = LitJson.JsonMapper.ToObject(json);
            for (int i = 0; i < data.Count; i++)
            {
                tempValue.Add(data[i].ToString());

            }
        }
        catch (System.Exception e)
        {
            Debug.Log("LOI DOC JSON: "+ e.ToString());
            return GetValue(defaultValue, defaultValue);
        }
        return tempValue;
    }

    /// <summary>
    /// Any id outside the list, including every id while the list is empty, returns 10000.
    /// </summary>
    public static int GetHardestLevelModeUnlockedLevel(int id)
    {
        try
        {
            return hardestModeUnlockedLevels[id];
        }
        catch
        {
            return 10000;
        }
    }

    public static void SetHardestLevelModeUnlockedLevel(int id, int value)
    {
        // Overwrites an existing entry only. The list does not grow, so id must already be in
        // range.
        hardestModeUnlockedLevels[id] = value;
    }

    public static void SetHardestLevelModeUnlockedLevel( List<string> values)
    {
        // Cleared before refilling, so the list mirrors values in order. If int.Parse throws
        // partway through, the list keeps only the entries added before that point.
        hardestModeUnlockedLevels.Clear();
        for(int i=0; i<values.Count; i++)
        {
            hardestModeUnlockedLevels.Add(int.Parse(values[i]));
        }
    }

    public static string GetStoreLink()
    {
        return storeLink;
    }
}
