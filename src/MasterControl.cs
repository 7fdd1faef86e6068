/*
 * Routes ads and purchases to Services and is reached through the static Instance set in Awake.
 * Interstitials are skipped for premium players. Each purchase passes a callback that acts only
 * when paid: it grants five hints or five skips and refreshes the hint and skip display, or it
 * sets premium.
 */
using UnityEngine;

/// <summary>Ads, purchases and links, through the Services stand-in.</summary>
public class MasterControl : MonoBehaviour
{
    public static MasterControl Instance;
    // Store products by index; slot 2 is not sold.
    string[] products = new string[] { "hint", "skip", "", "premium" };

    void Awake()
    {
        Instance = this;
    }

    public void ToFanpage()
    {
        Application.OpenURL(Controller.fanpageLink);
    }

    /// <summary>Returns whether an ad showed; premium players get none.</summary>
    public bool ShowInterstitialAd()
    {
        if (!PrefInfo.IsUsingAd())
            return false;
        return Services.Ads.ShowInterstitial();
    }

    public void ShowRewardedAd(RewardType type)
    {
        if (type == RewardType.FreeHint)
            Services.Ads.ShowRewarded(() => GameController.Instance.ui.result.OnWatchAd());
    }

    public void BuyHint()
    {
        Services.Store.Purchase(products[0], paid =>
        {
            if (paid)
            {
                HintManager.Instance.GetMoreHint(5);
                GameController.Instance.ui.UpdateHintAndSkipInfo();
            }
        });
    }

    public void BuySkip()
    {
        Services.Store.Purchase(products[1], paid =>
        {
            if (paid)
            {
                PrefInfo.SetTotalSkip(PrefInfo.GetTotalSkip() + 5);
                GameController.Instance.ui.UpdateHintAndSkipInfo();
            }
        });
    }

    public void BuyPremium()
    {
        Services.Store.Purchase(products[3], paid => { if (paid) PrefInfo.SetPremium(true); });
    }

    /// <summary>
    /// index selects from products: 0 is hint, 1 skip and 3 premium, while 2 asks for the empty id
    /// and anything past 3 throws.
    /// </summary>
    public string GetPrice(int index)
    {
        return Services.Store.GetPrice(products[index]);
    }

    public void CheckConnection()
    {
        // Only an unreachable network shows the message; otherwise nothing happens.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Controller.Instance.messagePanel.Connection();
            Controller.Instance.messagePanel.Active();
        }
    }
}
