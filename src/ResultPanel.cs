/*
 * Drives the end-of-level result popup. SetUp resets state, picks a congratulation text by star
 * count, chooses between the replay and free-hint buttons, and starts a coroutine that pops one
 * medal per star. NextLevel, Retry and the rewarded-ad path all advance through GameController and
 * close the panel. canPress lets only the first of these act until Clean runs again. When the
 * finished level ends a chapter, WaitForMessage shows a chapter summary in the shared message
 * panel and advances only after that panel closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class ResultPanel : MonoBehaviour, OnBack, ICleanable
{
    [SerializeField] Image[] medalImages;
    /// <summary>
    /// Clean and the medal coroutines index this array from 0 up to 2, so it needs at least three
    /// entries.
    /// </summary>
    [SerializeField] Image[] medalImages2;

    [SerializeField] Text congratText;
    /// <summary>
    /// Set once the panel advances or retries; PrepareMedal polls it to stop revealing further
    /// medals.
    /// </summary>
    private bool press = false;

    /// <summary>
    /// Stored by SetUp and used by NextLevel and WaitForMessage to detect the end of a chapter and
    /// find its index.
    /// </summary>
    int currentLevel;

    [SerializeField] public GameObject replayButton, freeHintButton, freeHintNotify;

    [SerializeField] FacebookPanel fbPanel;

    [SerializeField] RectTransform holderPanel;

    /// <summary>
    /// Cleared by the first NextLevel or Retry call so repeated taps do nothing; only Clean sets it
    /// back.
    /// </summary>
    private bool canPress = true;
    /// <summary>
    /// Hides the three pop-up medals and restores their full opacity and unit scale, so the next
    /// MedalPop starts from a known state.
    /// </summary>
    public void Clean()
    {
        canPress = true;
        press = false;
        for (int i = 0; i < 3; i++)
        {
            medalImages2[i].gameObject.active = false;
            medalImages2[i].color = new Color(1,1,1,1);
            medalImages2[i].transform.localScale = Vector3.one;
        }
    }

    public void WatchAdFreeHint()
    {
        if (HintManager.Instance.canWatchAd)
        {
            MasterControl.Instance.CheckConnection();
            FireBaseManager.Instance.LogFreeHint();
            MasterControl.Instance.ShowRewardedAd(RewardType.FreeHint);
        }
    }

    /// <summary>
    /// Clean runs first so canPress is true again; otherwise this NextLevel call would be ignored
    /// after an earlier press.
    /// </summary>
    public void OnWatchAd()
    {
        Clean();
        HintManager.Instance.justWatchFreeHint = true;
        HintManager.Instance.ResetTimer();
        HintManager.Instance.GetMoreHint(1);
        NextLevel();
    }

    public void NextLevel()
    {
        if (!canPress)
            return;
        canPress = false;
        // From level 448 in normal mode a notice is shown, but the chapter check below still runs,
        // and WaitForMessage waits for this notice to close.
        if (GameController.Instance.selectedLevelData.mode == GameMode.normal && currentLevel >= 448)
        {
            Controller.Instance.messagePanel.SetUp("恭喜", "后续关卡正在制作中\n敬请期待\n你可以先试试困难模式", "谢谢");
            Controller.Instance.messagePanel.Active();
        }
        // An exact multiple of the chapter size ends a chapter. For example, with 32 levels per
        // chapter, level 64 gives remainder 0 and shows the summary first, while level 65 advances
        // at once.
        if (currentLevel % Controller.GetTotalLevelPerChapter(GameController.Instance.selectedLevelData.mode) == 0)
        {
            StartCoroutine(WaitForMessage());
        }
        else
        {
            GameController.Instance.NextLevel();
            Close();
            press = true;
        }
    }


    /// <summary>
    /// Formats a colour as # followed by RGBA hex for rich-text color tags.
    /// </summary>
    private static string HexConverter(Color c)
    {
        return "#" + ColorUtility.ToHtmlStringRGBA(c);
    }

    IEnumerator WaitForMessage()
    {
        // A notice shown by NextLevel is closed first, so the chapter message does not replace it.
        while (Controller.Instance.messagePanel.gameObject.active)
        {
            yield return null;
        }

        // Levels are 1-based, so subtracting 1 keeps a chapter's last level in that chapter. For
        // example, with 32 levels per chapter, level 64 gives 63 / 32 = 1, the zero-based index
        // used for themeMaterials.
        int chapter = (currentLevel - 1) / Controller.GetTotalLevelPerChapter(GameController.Instance.selectedLevelData.mode);
        string chapterColor = "<color=" + HexConverter(Controller.Instance.themeMaterials[chapter].color) + ">" + Controller.Instance.themeMaterials[chapter].name + "</color>";

        GameMode currentMode = GameController.Instance.selectedLevelData.mode;
        int totalMedal = PrefInfo.GetTotalStarForChapter(chapter + 1, GameController.Instance.selectedLevelData.mode);
        // The maximum is three medals per level, matching the three medal images.
        int totalMedalInThisChapter = (Controller.GetTotalLevelPerChapter(GameController.Instance.selectedLevelData.mode) * 3);

        string s = string.Empty;

        // Any exception while building the greeting, such as themeMaterials having no entry at
        // chapter + 1, is swallowed and s stays empty.
        try
        {
            // No next-chapter greeting is built once the mode's last chapter is finished.
            if (chapter + 1 != Controller.GetTotalChapter(GameController.Instance.selectedLevelData.mode))
            {
                if (currentMode.Equals(GameMode.normal))
                {
                    s = "<size=12>欢迎来到</size> <size=18><color=" + HexConverter(Controller.Instance.themeMaterials[chapter + 1].color) + ">" + Controller.Instance.themeMaterials[chapter + 1].name + "</color></size><size=12>章节</size> ";
                }
                else if (currentMode.Equals(GameMode.hardest))
                {
                    // The greeting names the next chapter, so its 1-based number is chapter + 2.
                    s = "<size=12>欢迎来到</size><size=18><color=#F94141> 困难模式第 " + (chapter + 2) + " 章节</color></size>";
                } else if (currentMode.Equals(GameMode.halloween))
                {
                    s = "<size=12>Happy Halloween</size>";
                }
                else if (currentMode.Equals(GameMode.christmas))
                {
                    s = "<size=12>Merry Christmas</size>";
                }
            }
        }
        catch
        {

        }
        SoundManager.Instance.PlaySFX(SFX.win, 0.5f);
        EffectManager.Instance.FireWork();

        // Each mode gets its own summary text; s, possibly empty, is passed as the third SetUp
        // argument.
        if (currentMode.Equals(GameMode.normal))
        {
            Controller.Instance.messagePanel.SetUp("恭喜", "你完成了 <size=14>" + chapterColor +
            "章节</size> ，\n并拥有<size=18>" + totalMedal + "/" + (totalMedalInThisChapter) + " 个奖牌</size>", s);
        }
        else if (currentMode.Equals(GameMode.hardest))
        {
            Controller.Instance.messagePanel.SetUp("恭喜", "你完成了 <size=15><color=#F94141>困难模式第 " + (chapter + 1) + "</color>章节</size" +
            "> ，\n并拥有<size=18>" + totalMedal + "/" + (totalMedalInThisChapter) + " 个奖牌</size>", s);
        } else if (currentMode.Equals(GameMode.halloween))
        {
            Controller.Instance.messagePanel.SetUp("恭喜", "你完成了 <size=15><color=" + HexConverter(Controller.Instance.GetThemeColor(GameMode.halloween)) +
                ">万圣节 " + (chapter + 1) + "</color></size" +
            "> ，\n并拥有<size=18>" + totalMedal + "/" + (totalMedalInThisChapter) + " 个奖牌</size>", s);
        }
        else if (currentMode.Equals(GameMode.christmas))
        {
            Controller.Instance.messagePanel.SetUp("恭喜", "你完成了 <size=15><color=#DE1F1B>" +
                "圣诞节 " + (chapter + 1) + "</color></size" +
            "> ，\n并拥有<size=18>" + totalMedal + "/" + (totalMedalInThisChapter) + " 个奖牌</size>", s);
        }

        Controller.Instance.messagePanel.Congrat();
        Controller.Instance.messagePanel.Active();

        // Advancing waits until the player has closed the summary, then for one more frame.
        GameObject messagePanel = Controller.Instance.messagePanel.gameObject;
        while(messagePanel.active)
        {
            yield return null;
        }

        yield return null;

        GameController.Instance.NextLevel();
        Close();
        press = true;
    }

    public void Retry()
    {
        if (!canPress)
            return;
        canPress = false;
        GameController.Instance.Retry();
        Close();
        press = true;
    }

    /// <summary>
    /// Clean runs first, so every call starts with canPress true, press false and the medals
    /// hidden.
    /// </summary>
    public void SetUp(int level, int totalStar)
    {
        Clean();
        // With int arguments Random.Range excludes the upper bound, so the index is 0 to 4 and
        // selects the column of congratTexts.
        int congratTextId = UnityEngine.Random.Range(0, 5);
        if (totalStar == 0)
        {
            congratText.text = "稍后再试试";
        }
        else
        {
            try
            {
                // The star count selects the row, so 1 star uses row 0. An index outside the table
                // throws, and the catch falls back to the zero-star text.
                congratText.text = Controller.congratTexts[totalStar - 1, congratTextId].ToUpper();
            }
            catch
            {
                congratText.text = "稍后再试试";
            }
        }
        // With three stars the free-hint button replaces replay. If freeHintButton is unassigned,
        // neither button is changed.
        if (freeHintButton != null)
        {
            if (totalStar == 3)
            {
                freeHintButton.active = true;
                replayButton.active = false;
            }
            else
            {
                replayButton.active = true;
                freeHintButton.active = false;
            }
        }
        StartCoroutine(PrepareMedal(totalStar));
        currentLevel = level;

        fbPanel.Show();

        if (GameController.Instance.selectedLevelData.mode.Equals(GameMode.christmas))
        {
            holderPanel.localPosition = new Vector3(0f, -65f);
        } else
        {
            holderPanel.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// The medal starts transparent at double size. Each frame, scale and colour move 20% of the
    /// way toward 1x and opaque, so scale goes 2.0, 1.8, 1.64 and so on. After about 18 frames it
    /// drops below 1.02, and both values are then snapped to their final state.
    /// </summary>
    IEnumerator MedalPop(int i)
    {
        Transform medal = medalImages2[i].transform;
        Image image = medalImages2[i];
        medal.gameObject.active = true;

        Color basicColor = image.color;
        basicColor.a = 0f;
        image.color = basicColor;
        basicColor.a = 1f;
        medal.localScale = new Vector3(2f, 2f, 1);

        while(medal.localScale.x > 1.02f)
        {
            medal.localScale = Vector3.Lerp(medal.localScale, new Vector3(1f, 1f), 0.2f);
            image.color = Color.Lerp(image.color, basicColor, 0.2f);
            yield return null;
        }

        medal.localScale = Vector3.one;
        basicColor.a = 1f;
        image.color = basicColor;
    }

    /// <summary>
    /// After 0.2 s, each star plays its sound, pops its medal 0.1 s later and then waits 0.3 s. The
    /// sequence ends early only if press becomes true during one of those 0.3 s waits.
    /// </summary>
    IEnumerator PrepareMedal(int totalStar)
    {
        // The medal sounds are consecutive SFX values from medal1, one step higher for each medal.
        SFX sfx = SFX.medal1;

        yield return new WaitForSeconds(0.2f);
        for(int i = 0; i < totalStar; i++)
        {
            SoundManager.Instance.PlaySFX(sfx, 0.3f);
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(MedalPop(i));
            // Steps to the next medal sound for the next star.
            sfx++;

            float timer = 0.3f;
            while(timer > 0f)
            {
                if(press == true)
                    yield break;
                timer -= Time.deltaTime;
                yield return null;
            }
        }
    }

    void Start()
    {
        
    }

    public void Deactive()
    {
        BackButton.Instance.Done();
        gameObject.active = false;
    }

    public void Active()
    {
        BackButton.Instance.SetUp(this);
        gameObject.active = true;
    }

    public void Back()
    {
        GetComponent<Animator>().SetTrigger("Close");
    }

    public void Close()
    {
        SoundManager.Instance.PlaySFX(SFX.clickSFX, 1f);
        Back();
        BackButton.Instance.Back(false);
    }
    /// <summary>
    /// The back key acts like the next-level button, then plays the close animation. If NextLevel
    /// also closes the panel, the Close trigger is set twice.
    /// </summary>
    public void OnBack()
    {
        NextLevel();
        Back();
    }
}
