/*
 * Drives the example's input lines through in-game services and checks the results in PlayerPrefs,
 * visible objects and static counters. Each test opens a level or starts the game, then covers one
 * service: hints, skips, ad rewards, interstitial pacing, social offers, or pooled effects and the
 * flash. `Ads` captures console output to count interstitials. Swapping `Console.Out` is
 * process-wide, which works because test parallelization is turned off for the assembly.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServiceTests : LevelPlay
{
    static int Ads(params string[] lines)
    {
        // The console writer is restored in `finally`, so a throwing input line cannot leave later
        // output going into the discarded log.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Input(lines);
        }
        finally
        {
            Console.SetOut(console);
        }
        return Regex.Matches(log.ToString(), "interstitial shown").Count;
    }

    // A hint is taken and its cut shown; with none or an unpaid purchase nothing; the panel locks the buttons.
    [Fact]
    public void HintShowsTheCutAndUnpaidGivesNone()
    {
        OpenLevel(1);
        // No hints are owned and the store purchase is unpaid, so `GetMoreHint` adds none. The
        // skip tap shows no panel while the hint panel is up.
        Input("tap GameUI ShowHintPanel", "tap GameUI ShowSkipPanel", "tap GameUI Hint", "tap GameUI GetMoreHint");
        Assert.False(On("SkipPanel"));
        Assert.False(On("StartPointer"));
        Assert.Equal(0, Hints);
        Input("tap HintPanel Close");
        Assert.True(UI.canPress);
        // With two hints, one use leaves 1, which `HintCount` shows.
        PrefInfo.SetTotalHint(2);
        Input("tap GameUI ShowHintPanel", "tap GameUI Hint");
        Assert.Equal(1, Hints);
        Assert.Equal("1", Text("HintCount"));
        Assert.True(On("EndPointer"));
        Assert.Equal(new Vector3(-2f, 1f, -5f), Find("StartPointer").transform.localPosition);
        Assert.Equal(new Vector3(2f, 1f, -5f), Find("EndPointer").transform.localPosition);
    }

    // A skip closes the panel and finishes with no medals, the result holding the buttons; with none or unpaid nothing.
    [Fact]
    public void SkipFinishesWithNoMedalsAndUnpaidGivesNone()
    {
        OpenLevel(1);
        // With zero skips and an unpaid `GetMoreSkip`, no result follows even after a second.
        Input("tap GameUI ShowSkipPanel", "tap GameUI Skip", "tap GameUI GetMoreSkip", "wait 1");
        Assert.False(On("ResultPanel"));
        Assert.Equal(0, PrefInfo.GetTotalSkip());
        PrefInfo.SetTotalSkip(1);
        Assert.True(On("SkipPanel"));
        // Escape closes the open skip panel before the skip is tried again. The single skip takes
        // the count from 1 to 0.
        Input("key escape", "wait 0.5", "tap GameUI ShowSkipPanel", "tap GameUI Skip", "wait 2");
        Assert.Equal(0, PrefInfo.GetTotalSkip());
        Assert.True(On("ResultPanel"));
        Assert.False(On("SkipPanel") || UI.canPress);
        Assert.Equal(0, Medals);
        Assert.Equal("稍后再试试", Text("ResultPanel.congratText"));
        // A skipped level still counts toward the unlocked total.
        Assert.Equal(1, PrefInfo.GetTotalUnlockedLevel(GameMode.normal));
    }

    // The ad gives a hint and the next level; again at once the cool-down refuses it.
    [Fact]
    public void AdFreeHintThenCoolDown()
    {
        OpenLevel(1);
        Finish();
        Assert.True(On("FreeHintButton"));
        Assert.False(On("ReplayButton"));
        // The ad reward adds one hint and moves on to level 2, as `LevelText` shows.
        Input("tap ResultPanel WatchAdFreeHint", "wait 1");
        Assert.Equal(1, Hints);
        Assert.Equal(Level("00</color>2"), Text("LevelText"));
        Finish();
        // A second ad right away is refused: hints stay at 1 and the result stays up.
        Input("tap ResultPanel WatchAdFreeHint", "wait 1");
        Assert.Equal(1, Hints);
        Assert.True(On("ResultPanel"));
    }

    // No interstitial up to normal level 15; later one when the count runs out, reset only when it shows.
    [Fact]
    public void InterstitialPacing()
    {
        Unlock(14);
        OpenLevel(15);
        // Five retries on level 15 show no ad, and `countTilAd` stays at -1.
        Assert.Equal(0, Ads("tap GameUI Retry", "wait 0.3", "tap GameUI Retry", "wait 0.3",
            "tap GameUI Retry", "wait 0.3", "tap GameUI Retry", "wait 0.3", "tap GameUI Retry", "wait 0.3"));
        Assert.Equal(-1, Game.countTilAd);
        Finish();
        Assert.Equal(1, Ads("tap ResultPanel NextLevel", "wait 1"));
        Assert.Equal(6, Game.countTilAd);
        // Setting the count to 1 makes the next retry due. Premium suppresses it, and since that
        // retry reset nothing, the following retry still shows one and resets the count to 6.
        Game.countTilAd = 1;
        PrefInfo.SetPremium(true);
        Assert.Equal(0, Ads("tap GameUI Retry", "wait 0.3"));
        PrefInfo.SetPremium(false);
        Assert.Equal(1, Ads("tap GameUI Retry", "wait 0.3"));
        Assert.Equal(6, Game.countTilAd);
    }

    // Share rewards once; the fan page rewards only a return after 3 s; done offers are not made again.
    [Fact]
    public void SocialOfferRewardsOnce()
    {
        // The offer flags are set in PlayerPrefs before the level opens.
        PlayerPrefs.SetInt("FacebookService", 1);
        PlayerPrefs.SetInt("InviteGame", 1);
        PlayerPrefs.SetInt("LikeFanPage", 1);
        OpenLevel(1);
        Finish();
        Assert.True(On("Offer_Share"));
        Input("tap FacebookPanel Select");
        Assert.Equal(1, Hints);
        Assert.False(On("FacebookPanel"));
        Assert.Equal("你的免费提示道具已经添加！", Text("MessagePanel.bodyText"));
        PlayerPrefs.SetInt("LikeFanPage", 0);
        Input("tap MessagePanel Close");
        Replay();
        Finish();
        Assert.True(On("Offer_Fanpage"));
        // An immediate return from the fan page opens the link but gives no hint.
        Input("tap FacebookPanel Select", "focus false", "focus true");
        Assert.Equal(1, Hints);
        Assert.Contains(Controller.fanpageLink, EngineHost.OpenedUrls);
        Input("tap FacebookPanel Select", "focus false");
        // The 3 s pass in real time, after which the return earns the second hint.
        Thread.Sleep(3000);
        Input("focus true");
        Assert.Equal(2, Hints);
        Replay();
        Finish();
        Assert.False(On("FacebookPanel"));
    }

    // Effects are pooled (reused when stopped, grown when all busy), explosions coloured; the flash fades.
    [Fact]
    public void EffectsPoolAndFlashFades()
    {
        StartGame();
        EffectManager effects = EffectManager.Instance;
        // The first effect is still playing, so a second request gets another object. After 1.1 s
        // the first has stopped and is handed out again.
        EffectAbstract first = effects.GetEffect(EffectType.StarPopUp);
        first.Active(Vector3.zero);
        Assert.NotSame(first, effects.GetEffect(EffectType.StarPopUp));
        Input("wait 1.1");
        Assert.Same(first, effects.GetEffect(EffectType.StarPopUp));
        int pool = effects.transform.childCount;
        // Six busy requests need exactly one object beyond the existing children.
        for (int i = 0; i < 6; i++)
        {
            effects.GetEffect(EffectType.StarPopUp).Active(Vector3.zero);
        }
        Assert.Equal(pool + 1, effects.transform.childCount);
        EffectAbstract explode = effects.GetEffect(EffectType.Explode);
        explode.Active(Vector3.zero, Color.red);
        // A colour passed to `Active` sets the particle start colour. Without one it is black.
        Assert.Equal(Color.red, explode.GetComponent<ParticleSystem>().startColor);
        explode = effects.GetEffect(EffectType.Explode);
        explode.Active(Vector3.zero);
        Assert.Equal(Color.black, explode.GetComponent<ParticleSystem>().startColor);
        Flash.Instance.Active();
        Image flash = Get<Image>("FlashImage");
        // The flash starts at alpha 0, is 1 after 0.1 s, and is back to 0 and inactive after 0.7
        // s.
        Assert.Equal(0f, flash.alpha);
        Input("wait 0.1");
        Assert.Equal(1f, flash.alpha);
        Input("wait 0.6");
        Assert.Equal(0f, flash.alpha);
        Assert.False(On("FlashImage"));
    }
}
