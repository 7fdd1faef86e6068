/*
 * Runs a play session. SetUp builds the level through levelGenerator, sets the theme and
 * background, and may show the first-run tutorial. OnFinished records progress and shows results.
 * NextLevel and Retry choose what loads next, sometimes after a notification, rate or stuck-hint
 * panel, and reload through Controller.PrepareGame after a flash. countHint counts retries before
 * the stuck-hint panel, and countTilAd counts CheckAd calls before an interstitial ad. Show and
 * Hide slide the view in from and out to the right, and Active registers it with BackButton so
 * OnBack returns to the menu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class GameController : MonoBehaviour, IOnLevelFinished, ICleanable,OnBack {
    public static GameController Instance;
    [SerializeField]
    Transform gameUI;
    public LevelGenerator levelGenerator;
    public GameUI ui;
    private Transform _transform;
    [SerializeField]
    public Collector collector;
    [SerializeField]
    private Rate rate;
    [SerializeField]
    ConfirmPanel confirmPanel;
    [SerializeField]
    Image backGroundImage;
    [SerializeField]
    Image topPanelImage;

    public LevelData selectedLevelData = new LevelData(0, GameMode.normal);
    [SerializeField]
    int countHint = 10;
    [SerializeField]
    int playAttemp = 0;
    /// <summary>
    /// Never set back to false in this class, so the stuck-hint panel opens at most once. It also
    /// gates CheckStuck.
    /// </summary>
    bool didShowStuck = false;
    [SerializeField]
    Sprite oceanBackGroundImage;
    /// <summary>
    /// False during the slide-in, so OnBack ignores presses until the view has settled.
    /// </summary>
    private bool canBack;
    /// <summary>
    /// Decremented by CheckAd. The ad is tried once it reaches 0 or below.
    /// </summary>
    [SerializeField]public int countTilAd = 5;
    void Awake() {
        _transform = transform;
        Instance = this;
        // Starts hidden; Show enables it.
        gameObject.active = false;
    }
    public void DoSlice() {
        SoundManager.Instance.PlaySFX(SFX.slice,1f);
        levelGenerator.selectedLevelMap.DoSlice();
        levelGenerator.selectedLevelMap.SetRequirement();
    }

    public void SetUp(LevelData levelData) {
       playAttemp++;
        Debug.Log("PLAY ATTEMP: " + playAttemp);
        selectedLevelData = levelData;
        levelGenerator.SetUp(this, levelData);
        collector.selectedLevelMap = levelGenerator.selectedLevelMap;
        // Levels map to themes in chapter blocks. With 20 levels per chapter, levels 1-20 give
        // theme 0 and level 21 gives theme 1.
        int themeId = (levelData.level - 1) / Controller.GetTotalLevelPerChapter(levelData.mode);
        Color backGroundColor = Controller.Instance.GetBackGroundColor(themeId,levelData.mode);
        // A theme material with this exact name switches to the ocean theme and hides the top
        // panel, skipping the colour coroutine.
        if (Controller.Instance.themeMaterials[themeId].name.Equals("海洋")) {
            ThemeManager.Instance.ChangeTheme(GameMode.ocean);
            topPanelImage.gameObject.active = false;
        } else {
            ThemeManager.Instance.ChangeTheme(levelData.mode);
            if (selectedLevelData.mode.Equals(GameMode.christmas)) {
                topPanelImage.gameObject.active = false;
            } else {
                topPanelImage.gameObject.active = true;
            }
            StartCoroutine(ChangeBackGroundColor(backGroundColor));
        }
        // The tutorial shows once, in normal mode, while level 2 is still locked. The flag is set
        // before the try, so a failure inside the panel calls does not repeat it.
        if (!PrefInfo.IsThisLevelUnlocked(2, levelData.mode) && 
            PlayerPrefs.GetInt("DidShowTutorial") == 0 &&
            levelData.mode.Equals(GameMode.normal)) {
            PlayerPrefs.SetInt("DidShowTutorial",1);
            try {
                Controller.Instance.messagePanel.Mode1Tut();
                Controller.Instance.messagePanel.Active();
                    
            }catch {
                Debug.Log("LOI 3519340192412");
            }
        }
        ui.SetUp(levelData);
    }

    private IEnumerator ChangeBackGroundColor(Color c) {
        backGroundImage.color = topPanelImage.color = c;
        while (backGroundImage.color != c) {
            yield return null;
        }
        backGroundImage.color = topPanelImage.color = c;
    }

    /// <summary>
    /// A challenge won with 3 stars and an unclaimed free hint grants one hint and delays the
    /// result screen until the present box closes. Every other case records progress and shows
    /// results at once. SkipLevel reaches here with totalStar 0.
    /// </summary>
    public void OnFinished(LevelMap levelMap, int totalStar = 0) {
        if (selectedLevelData.mode.Equals(GameMode.challenge)) {
            if (!PrefInfo.IsThisLevelUnlocked(levelMap.levelData.level, selectedLevelData.mode)) {
                Controller.Instance.dailyChallengeManager.UnlockLevel(selectedLevelData);
            }
            if (!PrefInfo.GetReceivedFreeHint(selectedLevelData.level, selectedLevelData.mode) && totalStar == 3) {
                ui.result.freeHintNotify.SetActive(true);
                HintManager.Instance.GetMoreHint(1);
                PrefInfo.SetReceivedFreeHint(selectedLevelData.level, selectedLevelData.mode);
                Controller.Instance.presentBox.SetUp(1, 0);
                StartCoroutine(WaitForPresent(levelMap, totalStar));
            }else {
                CheckStuck();
                // The unlock total grows by one only while this level is not yet counted as
                // unlocked.
                if (!PrefInfo.IsThisLevelUnlocked(levelMap.levelData.level, selectedLevelData.mode)) {
                    PrefInfo.SetTotalUnlockedLevel(PrefInfo.GetTotalUnlockedLevel(selectedLevelData.mode) + 1, selectedLevelData.mode);
                }
                PrefInfo.SetLevelFinished(levelMap.levelData.level, selectedLevelData.mode);
                ui.ShowResult(levelMap.levelData.level, totalStar);
                ui.result.freeHintNotify.SetActive(false);
                FacebookManager.Instance.LogLevelEnd(selectedLevelData.level, selectedLevelData.mode);
            }
        }
        else {
            CheckStuck();
            if (!PrefInfo.IsThisLevelUnlocked(levelMap.levelData.level, selectedLevelData.mode)) {
                PrefInfo.SetTotalUnlockedLevel(PrefInfo.GetTotalUnlockedLevel(selectedLevelData.mode) + 1, selectedLevelData.mode);
            }
            PrefInfo.SetLevelFinished(levelMap.levelData.level, selectedLevelData.mode);
            ui.ShowResult(levelMap.levelData.level, totalStar);
            ui.result.freeHintNotify.SetActive(false);
            FacebookManager.Instance.LogLevelEnd(selectedLevelData.level, selectedLevelData.mode);
        }
    }

    /// <summary>
    /// Runs the same completion steps as OnFinished's other branches, after skipping a frame and
    /// then polling once per frame until the present box panel is inactive.
    /// </summary>
    private IEnumerator WaitForPresent(LevelMap levelMap,int totalStar = 0) {
        yield return null;
		GameObject presentPanel = Controller.Instance.presentBox.gameObject;
        while (presentPanel.active) {
            yield return null;
        }

         CheckStuck();
         if (!PrefInfo.IsThisLevelUnlocked(levelMap.levelData.level, selectedLevelData.mode)) {
             PrefInfo.SetTotalUnlockedLevel(PrefInfo.GetTotalUnlockedLevel(selectedLevelData.mode) + 1, selectedLevelData.mode);
         }
         PrefInfo.SetLevelFinished(levelMap.levelData.level, selectedLevelData.mode);
         ui.ShowResult(levelMap.levelData.level, totalStar);
         ui.result.freeHintNotify.SetActive(false);
         FacebookManager.Instance.LogLevelEnd(selectedLevelData.level, selectedLevelData.mode);
	}

    /// <summary>
    /// Advances to selectedLevelData.next while the mode has levels left. After the last level it
    /// closes to the menu with a mode-specific message.
    /// </summary>
    public void NextLevel() {
        if (selectedLevelData.mode.Equals(GameMode.hardest)) {
            FireBaseManager.Instance.LogLevelPassed(selectedLevelData.level, selectedLevelData.mode);
        }
        try {
            FacebookManager.Instance.LogLevel(selectedLevelData.level, selectedLevelData.mode);
        } catch (Exception e) {
            Debug.Log(e.ToString());
        }
        if (selectedLevelData.level < Controller.GetTotalLevel(selectedLevelData.mode)) {
            selectedLevelData = selectedLevelData.next;
            if (selectedLevelData.mode.Equals(GameMode.normal)) {
                int index = PrefInfo.GetHardestModePhase();
                if (index < Controller.GetTotalChapter(GameMode.hardest)) {
                    // If hardestModeUnlockedLevels[index] is 30, moving on to level 31 (31 - 1 >=
                    // 30) shows that phase's notice once, advances the phase, and leaves loading
                    // to WaitForConfirmPanel.
                    if (selectedLevelData.level - 1 >= Controller.hardestModeUnlockedLevels[index]) {
                        if (PlayerPrefs.GetInt("DidShowHardestModeNotification_AtPhase_" + index) == 0) {
                            confirmPanel.SetUp(index);
                            confirmPanel.Active();
                            StartCoroutine(WaitForConfirmPanel());
                            PrefInfo.SetHardestModePhase(PrefInfo.GetHardestModePhase() + 1);
                            PlayerPrefs.SetInt("DidShowHardestModeNotification_AtPhase_" + index, 1);
                            // Returning here keeps WaitForRatePanel from also starting and loading
                            // the level a second time.
                            return;
                        }
                    }
                }

                // These flags are only recorded. Loading waits in WaitForRatePanel until rate
                // reports inactive.
                if (PlayerPrefs.GetInt("Rate") == 0) {
                    if (selectedLevelData.level == 51) {
                        if (PlayerPrefs.GetInt("DidRateAtLevel_51") == 0) {
                            PlayerPrefs.SetInt("DidRateAtLevel_51", 1);
                        }
                    } else if (selectedLevelData.level == 111) {
                        if (PlayerPrefs.GetInt("DidRateAtLevel_111") == 0) {
                            PlayerPrefs.SetInt("DidRateAtLevel_111", 1);
                        }
                    }
                }
                StartCoroutine(WaitForRatePanel());
            }else if (selectedLevelData.mode.Equals(GameMode.hardest)) {
                // A hardest level loads only while normal-mode progress reaches the unlock level
                // for its chapter; otherwise the game returns to the menu.
                if (PrefInfo.GetTotalUnlockedLevel(GameMode.normal) >= 
                    Controller.hardestModeUnlockedLevels[(selectedLevelData.level-1)/Controller.GetTotalLevelPerChapter(GameMode.hardest)]) {
                    SoundManager.Instance.PlaySFX(SFX.nextLevel, 1f);
                    Flash.Instance.Active();
                    StartCoroutine(WaitForPrepareGame(selectedLevelData));
                    
                } else {
                    Close();
                }
            }
            else if (selectedLevelData.mode.Equals(MenuController.Instance.currentEvent)) {
                SoundManager.Instance.PlaySFX(SFX.nextLevel, 1f);
                Flash.Instance.Active();
                StartCoroutine(WaitForPrepareGame(selectedLevelData));
            }
            else if (selectedLevelData.mode.Equals(GameMode.challenge)) {
                // Challenge mode never loads a following level; it closes with a message.
                Close();
			Controller.Instance.messagePanel.SetUp("太棒了","你完成了今天的挑战","明天再来玩玩新的挑战吧！");
			Controller.Instance.messagePanel.Active();
            }
        }
        else {
            Close();
            if (selectedLevelData.mode.Equals(GameMode.normal)) {
				Controller.Instance.messagePanel.SetUp("感谢你玩我们的游戏。","我们正在制作更多的关卡！","你可以先玩玩<color=#F94141>困难模式</color>。");
            } else if (selectedLevelData.mode.Equals(GameMode.hardest)) {
				Controller.Instance.messagePanel.SetUp("感谢你玩我们的游戏。","我们正在制作更多的关卡！","你可以先玩玩普通模式");
            } else if (selectedLevelData.mode.Equals(GameMode.halloween)) {
				Controller.Instance.messagePanel.SetUp("HAPPY HALLOWEEN!!!","...","You can still continue playing normal mode");
            } else if (selectedLevelData.mode.Equals(GameMode.challenge)) {
				Controller.Instance.messagePanel.SetUp("感谢你玩我们的游戏。","我们正在制作更多的关卡！","你可以先玩玩普通模式");
            } else if (selectedLevelData.mode.Equals(GameMode.christmas)) {
				Controller.Instance.messagePanel.SetUp("圣诞快乐!","也预祝你新年快乐！","你可以继续游玩普通模式");
            }
            Controller.Instance.messagePanel.Active();
        }
    }

    private IEnumerator WaitForRatePanel() {
        // Polling starts the frame after the call, and the level loads once rate is inactive.
        yield return null;
        while (rate.IsActive()) {
            yield return null;
        }
        SoundManager.Instance.PlaySFX(SFX.nextLevel, 1f);
        Flash.Instance.Active();
        StartCoroutine(WaitForPrepareGame(selectedLevelData));
    }

    private IEnumerator WaitForConfirmPanel() {
        yield return null;
        while (confirmPanel.IsActive()) {
            yield return null;
        }
        SoundManager.Instance.PlaySFX(SFX.nextLevel, 1f);
        Flash.Instance.Active();
        StartCoroutine(WaitForPrepareGame(selectedLevelData));
    }

    public void Clean() {
        levelGenerator.Clean();
        ui.Clean();
        collector.Clean();
    }

    public void Hide() {
        // StartCoroutine needs an active GameObject, so the slide-out runs only while visible.
        if (this.gameObject.active) {
            StartCoroutine(HideGame());
        }
    }

	public void Show () {
        Active();
        // Active enables the object first, so the slide-in coroutine can start.
        if (this.gameObject.active) {
            StartCoroutine(ShowGame());
        }
    }

    private IEnumerator HideGame() {
        Vector2 to = new Vector2(8.5f, 0f);
        // Lerp with factor 0.3 closes 30% of the remaining gap each frame toward x 8.5. Because
        // the target lies past 8, the loop ends, and x then snaps to 8.
        while (_transform.localPosition.x < 8f) {
            _transform.localPosition = Vector3.Lerp(_transform.localPosition, to, 0.3f);
            yield return null;
        }
        _transform.localPosition = new Vector3(8f, 0f);
        Deactive();
    }

    
    private IEnumerator ShowGame() {
        canBack = false;
        BackButton.Instance.canPress = false;
        Vector2 from = new Vector2(8f, 0f);
        // The target -0.5 lies past 0, so the x > 0 loop ends. From 8, the first step gives 8 +
        // 0.3 * (-0.5 - 8) = 5.45.
        Vector2 to = new Vector2(-0.5f, 0f);
        _transform.localPosition = from;
        while (_transform.localPosition.x > 0f) {
            _transform.localPosition = Vector3.Lerp(_transform.localPosition, to, 0.3f);
            yield return null;
        }
        _transform.localPosition = new Vector3(0f, 0f);
        yield return new WaitForSeconds(0.1f);
        // Back input is allowed again 0.1 s after the view settles at x 0.
        canBack = true;
        BackButton.Instance.canPress = true;
    }

    public void Active() {
        // Registers with BackButton only on the change from inactive to active.
        if (!this.gameObject.active) {
            this.gameObject.active = true;
            BackButton.Instance.SetUp(this);
        }
    }

    public void Deactive() {
        this.gameObject.active = false;
        BackButton.Instance.Done();
    }

    /// <summary>
    /// Each retry counts down countHint. From 10, the tenth retry reaches 0. The first time that
    /// happens, the stuck-hint panel opens and the count is raised to 1000000. Later retries at 0
    /// or below just reload.
    /// </summary>
    public void Retry() {
        countHint--;
        if (countHint <= 0) {
            if (!didShowStuck) {
                didShowStuck = true;
                countHint = 1000000;
                StartCoroutine(WaitForStuckHintPanel());
            } else {
                Flash.Instance.Active();

                SoundManager.Instance.PlaySFX(SFX.restart, 1f);
                StartCoroutine(WaitForPrepareGame(selectedLevelData));
            }
            
        } else {
            Flash.Instance.Active();
            SoundManager.Instance.PlaySFX(SFX.restart, 1f);
            StartCoroutine(WaitForPrepareGame(selectedLevelData));
        }
        // The level end is logged on every retry, including when the stuck panel opens.
        FacebookManager.Instance.LogLevelEnd(selectedLevelData.level, selectedLevelData.mode);
    }

    /// <summary>
    /// Runs only after the stuck panel has been shown, and re-rolls countHint with exclusive upper
    /// bounds. Normal levels 1-100 get 10-13, 101-200 get 13-15, and above 200 get 14-18; hardest
    /// mode gets 11-15. Other modes keep their count.
    /// </summary>
    public void CheckStuck() {
        if (!didShowStuck) {
            return;
        }
		if (selectedLevelData.mode.Equals(GameMode.normal)) {
            countHint = UnityEngine.Random.Range(10,14);
            if (selectedLevelData.level>200) {
                countHint = UnityEngine.Random.RandomRange(14,19);
            }else if (selectedLevelData.level>100) {
                countHint = UnityEngine.Random.RandomRange(13,16);
            }
        } else if (selectedLevelData.mode.Equals(GameMode.hardest)) {
            countHint = UnityEngine.Random.RandomRange(11, 16);
		}
    }

    /// <summary>
    /// Set by StopWaitingForStuckHintPanel, so WaitForStuckHintPanel skips the reload. Cleared
    /// after each wait.
    /// </summary>
    private bool isUsingHint = false;
    public void StopWaitingForStuckHintPanel() {
        isUsingHint = true;
    }

    private IEnumerator WaitForStuckHintPanel() {
        // Each time the stuck panel opens, the next ad is pushed back by one CheckAd call.
        countTilAd ++;
        ui.hintPanel_Stuck.Active();
        GameObject panel = ui.hintPanel_Stuck.gameObject;
        while (panel.active) {
            yield return null;
        }
        if (!isUsingHint) {
            Flash.Instance.Active();
            StartCoroutine(WaitForPrepareGame(selectedLevelData));
        }
        isUsingHint = false;
    }

    

    private IEnumerator WaitForPrepareGame(LevelData levelData) {
        // Waits 0.2 s, the same length as Flash's fade-in, before Controller rebuilds the level.
        yield return new WaitForSeconds(0.2f);
        PrepareGame(levelData);
    }

    /// <summary>
    /// Counts down once per call. At 0 or below, normal mode tries an ad only past level 15, and
    /// other modes always try. After a shown ad the counter resets: normal levels up to 50 wait 6
    /// calls, up to 100 wait 5, up to 200 wait 4 or 5, and later levels 4. Other modes wait 4. If
    /// ShowInterstitialAd returns false, the counter stays at 0 or below, so the next call tries
    /// again.
    /// </summary>
    public void CheckAd() {
        countTilAd--;
        if(countTilAd <= 0) {
            if (selectedLevelData.mode.Equals(GameMode.normal)) {
                if (selectedLevelData.level > 15) {
                    if (MasterControl.Instance.ShowInterstitialAd()) {
                        //reset lai.
                        if (selectedLevelData.level <= 50) {
                            countTilAd = 6;
                        }else if (selectedLevelData.level <= 100) {
                            countTilAd = 5;
                        }else if (selectedLevelData.level <= 200) {
                            countTilAd = UnityEngine.Random.RandomRange(4,6);
                        } else {
                            countTilAd = 4;
                        }
                    }
                }
            } else {
                if (MasterControl.Instance.ShowInterstitialAd()) {
                    countTilAd = 4;
                }
            }
        }
    }

    public void PrepareGame(LevelData levelData) {
        Controller.Instance.PrepareGame(levelData);
    }

    public void OnBack() {
        if (canBack) {
            SoundManager.Instance.PlaySFX(SFX.backhome, 1f);
            // Leaving for the menu re-rolls countHint to 6-8 retries, since the upper bound is
            // exclusive.
            countHint = UnityEngine.Random.RandomRange(6,9);
            Controller.Instance.PrepareMenu(false);
        }
    }

    public void Close() {
        SoundManager.Instance.PlaySFX(SFX.backhome, 1f);
        countHint = UnityEngine.Random.RandomRange(6, 9);
        BackButton.Instance.Back(false);
        Controller.Instance.PrepareMenu(false);
    }

    public void SkipLevel() {
        // Skipping counts as finishing with the default totalStar of 0.
        OnFinished(levelGenerator.selectedLevelMap);
    }

}
