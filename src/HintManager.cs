/*
 * Keeps the hint and skip counts in PrefInfo, spending one per use and refusing at zero, and times
 * when the free-hint ad may be watched again.
 */
using UnityEngine;

/// <summary>Hints and skips (counts in PrefInfo) and the free-hint ad cool-down.</summary>
public class HintManager : MonoBehaviour
{
    public static HintManager Instance;
    [SerializeField]
    float adCoolDown = 180f;
    public bool justWatchFreeHint;
    /// <summary>
    /// The Time.time at which canWatchAd turns true. It is zero until ResetTimer runs, so the ad is
    /// available from the start.
    /// </summary>
    float adReadyTime;

    public bool canWatchAd
    {
        get { return Time.time >= adReadyTime; }
    }

    void Awake()
    {
        Instance = this;
    }

    public void ResetTimer()
    {
        // For example, a reset at Time.time 10 with the default 180-second cool-down makes the ad
        // available again from 190.
        adReadyTime = Time.time + adCoolDown;
    }

    public void GetMoreHint(int amount)
    {
        PrefInfo.SetTotalHint(PrefInfo.GetTotalHint() + amount);
    }

    public bool UseHint(LevelMap map)
    {
        int total = PrefInfo.GetTotalHint();
        if (total <= 0)
            return false;
        PrefInfo.SetTotalHint(total - 1);
        map.ShowHint();
        return true;
    }

    public bool UseSkip(LevelMap map)
    {
        int total = PrefInfo.GetTotalSkip();
        if (total <= 0)
            return false;
        PrefInfo.SetTotalSkip(total - 1);
        GameController.Instance.ui.skipPanel.Hide();
        GameController.Instance.SkipLevel();
        return true;
    }
}
