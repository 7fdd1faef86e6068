/*
 * Decides when to show a social prompt panel and grants hints when the prompted action completes.
 * Show hides everything first. It goes on only if the service flag is on, the level reaches the
 * configured minimum, and enough calls have built up. It then picks at random among prompts whose
 * PlayerPrefs flag is still 0. Select logs the choice and starts it, and OnAction rewards the
 * player, sets that prompt's flag and hides the panel. For the fan page, OnAction runs from
 * OnApplicationFocus when the app regains focus.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookPanel : MonoBehaviour {
    public static FacebookPanel Instance;
    [SerializeField]
    GameObject[] panels;
    [SerializeField]
    int attemp = 0;
    public FacebookPanelType type = FacebookPanelType.None;
    /// <summary>
    /// Time the fan page was opened, compared against when focus returns.
    /// </summary>
    private System.DateTime openTime;
    private bool isGoingToPage = false;
	// Use this for initialization
	void Start () {
        Instance = this;
	}

    public void Show() {
        isGoingToPage = false;
        Deactive();
        for (int i = 0; i < panels.Length; i++) {
            panels[i].SetActive(false);
        }
        if (!PrefInfo.GetFacebookService()) {
            return;
        }

        int minLevel = PrefInfo.GetFacebookServiceLevel();
        if (GameController.Instance.selectedLevelData.level < minLevel) {
            return;
        }

        attemp++;
        int frequency = PrefInfo.GetFacebookServiceFrequent();
        // With a frequency of 3, the first and second calls return here, and the third goes on and
        // resets attemp to 0.
        if (attemp < frequency) {
            return;
        } else {
            attemp = 0;
            List<FacebookPanelType> panelTypes = new List<FacebookPanelType>();
            //1 la da share
            if (PlayerPrefs.GetInt("ShareGame") == 0) {
                panelTypes.Add(FacebookPanelType.Share);
            }
            //2 da nhan
            if (PlayerPrefs.GetInt("InviteGame") == 0) {
                panelTypes.Add(FacebookPanelType.Invite);
            }
            //3 da like page
            if (PlayerPrefs.GetInt("LikeFanPage") == 0) {
                panelTypes.Add(FacebookPanelType.Fanpage);
            }
            if (panelTypes.Count != 0) {
                // Random.RandomRange with int arguments excludes the maximum, so any index in the
                // list can be drawn.
                type = panelTypes[Random.RandomRange(0, panelTypes.Count)];
                Active();
                // Panels are indexed by the enum's integer value, so panels must follow
                // FacebookPanelType's order.
                panels[(int)type].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Repeats Share or Invite without logging again. Fanpage and None do nothing here.
    /// </summary>
    public void Reselect() {
        switch (type) {
            case FacebookPanelType.Share:
                Share();
                break;
            case FacebookPanelType.Invite:
                Invite();
                break;
        }
    }

    public void Select() {
        switch (type) {
            case FacebookPanelType.Share:
                FireBaseManager.Instance.LogEvent(CustomEvent.Share, string.Empty);
                Share();
            break;
            case FacebookPanelType.Invite:
                FireBaseManager.Instance.LogEvent(CustomEvent.AppInvite, string.Empty);
                Invite();
            break;
            case FacebookPanelType.Fanpage:
                FireBaseManager.Instance.LogEvent(CustomEvent.ToFanPage, string.Empty);
                OpenFanpage();
            break;
        }
    }

    /// <summary>
    /// Share and Fanpage grant one hint and Invite grants two. Each then sets the PlayerPrefs flag
    /// that removes that prompt from Show's choices.
    /// </summary>
    public void OnAction() {
        Debug.Log("ON FACEBOOK ACTION: " + type.ToString());
        switch (type) {
            case FacebookPanelType.Share:
                PlayerPrefs.SetInt("ShareGame", 1);
                HintManager.Instance.GetMoreHint(1);
                Controller.Instance.messagePanel.SetUp("谢谢", "你的免费提示道具已经添加！", "...");
                Controller.Instance.messagePanel.Active();
                FireBaseManager.Instance.LogEvent(CustomEvent.ShareSuccess, string.Empty);
            break;
            case FacebookPanelType.Invite:
                PlayerPrefs.SetInt("InviteGame", 1);
                HintManager.Instance.GetMoreHint(2);
                Controller.Instance.messagePanel.SetUp("谢谢", "你的免费提示道具已经添加！", "...");
                Controller.Instance.messagePanel.Active();
                FireBaseManager.Instance.LogEvent(CustomEvent.InviteSuccess, string.Empty);
            break;
            case FacebookPanelType.Fanpage:
                HintManager.Instance.GetMoreHint(1);
                PlayerPrefs.SetInt("LikeFanPage",1);
                Controller.Instance.messagePanel.SetUp("谢谢","你的免费提示道具已经添加！","...");
                Controller.Instance.messagePanel.Active();
                FireBaseManager.Instance.LogEvent(CustomEvent.LikedFanPage, string.Empty);
            break;
        }
        // Clearing type stops a later focus change from rewarding the same prompt again.
        type = FacebookPanelType.None;
        Deactive();
    }

    public void Deactive() {
        this.gameObject.active = false;
    }

    public void Active() {
        this.gameObject.active = true;
    }

    public bool IsActive() {
        return this.gameObject.active;
    }

    public void Share() {
        FacebookManager.Instance.Share();
    }

    public void Invite() {
        FacebookManager.Instance.Invite();
    }

    public void OpenFanpage() {
        // Further taps are ignored until focus returns and clears the flag.
        if (isGoingToPage) {
            return;
        }
        isGoingToPage = true;
        MasterControl.Instance.ToFanpage();
        openTime = System.DateTime.Now;
    }

    private void OnApplicationFocus(bool focus) {
        if (isGoingToPage && type.Equals(FacebookPanelType.Fanpage) && IsActive()) {
            if (focus) {
                // A return within 3 seconds of opening the page earns nothing. The flag is cleared
                // either way, so the page can be opened again.
                if ((System.DateTime.Now.Subtract(openTime).TotalSeconds) >= 3) {
                    OnAction();
                }
                
                isGoingToPage = false;
            }
        }
    }
}
