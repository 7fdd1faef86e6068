using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : Play
{
    static bool Up(string name) => Find(name).activeInHierarchy;

    static string Anim(string name)
    {
        Spine.AnimationState state = Get<SkeletonGraphic>(name).AnimationState;
        return state.Current(0) + (state.Loop(0) ? "+" : "");
    }

    // With the server up the sign check is refused; Jump2Offical opens the official link and quits.
    [Fact]
    public void GateRefusesSign()
    {
        StartServer();
        EngineHost.LoadScene(0);
        Assert.True(RunUntil(() => Screen.Contains("安装包已损坏,请到官网下载最新版本")));
        Assert.Null(Find("GDPR"));
        Input("tap NetworkCheck Jump2Offical");
        Assert.Equal(new[] { "https://www.3839.com/a/106905.htm" }, EngineHost.OpenedUrls);
        Assert.True(EngineHost.QuitRequested);
    }

    // Server down: the offline path loads "open"; below the minimum version the warning shows instead.
    [Fact]
    public void GateOffline()
    {
        EngineHost.LoadScene(0);
        Assert.True(RunUntil(() => Find("GDPR") != null));
        Application.version = "0.9.0";
        EngineHost.LoadScene(0);
        Assert.True(RunUntil(() => Screen.Contains("当前版本太低,已不兼容,请到官网下载最新版本")));
        Assert.Null(Find("GDPR"));
    }

    // Consent panel on the first start, cancel then agree; no panel on the next start.
    [Fact]
    public void Consent()
    {
        EngineHost.LoadScene("open");
        Input("wait 2");
        Assert.True(Up("GDPR") && Up("ButtonPanel"));
        Input("tap GDPR OnCancelClick");
        Assert.False(Up("ButtonPanel"));
        Assert.True(Get<Button>("FullScreenButton").interactable);
        Input("tap GDPR OnEnterClick");
        Assert.False(Up("GDPR"));
        EngineHost.Reset();
        Scenes.Register();
        EngineHost.LoadScene("open");
        Input("wait 2");
        Assert.False(Up("GDPR"));
    }

    // Dotted text cycles, a tap jumps once (a tap while jumping restarts nothing), game scene after ~1.5 s.
    [Fact]
    public void LoadingScreen()
    {
        EngineHost.LoadScene("open");
        HashSet<string> texts = new HashSet<string>();
        for (int i = 0; i < 32; i++)
        {
            EngineHost.Step(Program.Frame);
            texts.Add(Get<Text>("LoadingText").text);
        }
        Assert.Equal(new HashSet<string> { "加载中", "加载中.", "加载中..", "加载中..." }, texts);
        Input("swipe 0 0 0 0");
        Assert.Equal("jump", Anim("Momo"));
        Input("wait 0.25", "swipe 0 0 0 0", "wait 0.3");
        Assert.Equal("wait+", Anim("Momo"));
        Input("tap Loader Walk", "wait 0.25");
        Assert.Equal("animation+", Anim("Momo"));
        Assert.Null(Find("Controller"));
        Input("wait 1");
        Assert.NotNull(Find("Controller"));
    }

    // The header's walk, jump and wait animations on track 0.
    [Fact]
    public void HeaderAnimations()
    {
        EngineHost.LoadScene("open");
        Input("tap SecretHeader Walk");
        Assert.Equal("animation+", Anim("HeaderSkeleton"));
        Input("tap SecretHeader Jump");
        Assert.Equal("jump", Anim("HeaderSkeleton"));
        Input("tap SecretHeader Idle");
        Assert.Equal("wait+", Anim("HeaderSkeleton"));
    }
}
