using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public abstract class LevelPlay : Play
{
    protected static GameUI UI => Get<GameUI>("GameUI");
    protected static GameController Game => Get<GameController>("GameController");
    protected static LevelMap Map => Game.levelGenerator.selectedLevelMap;
    protected static Block[] Pieces => Map.GetComponentsInChildren<Block>();
    protected static bool On(string name) => Find(name).activeInHierarchy;
    protected static string Text(string name) => Get<Text>(name).text;
    protected static int Hints => PrefInfo.GetTotalHint();
    protected static int Medals => Find("ResultPanel").GetComponentsInChildren<Image>().Count(i => i.name.StartsWith("MedalPop"));

    protected static void Unlock(int total, GameMode mode = GameMode.normal) => PrefInfo.SetTotalUnlockedLevel(total, mode);

    protected static void Finish() => Input("swipe -3 1 3 1", "touch Block Star", "wait 2");

    protected static void Replay() => Input("tap ResultPanel Retry", "wait 0.5");

    protected static string Level(string number) => "<color=#878787>" + number;
}

public class LevelTests : LevelPlay
{
    static float CameraY => Find("Camera").transform.localPosition.y;

    static void Retry(int times)
    {
        for (int i = 0; i < times; i++)
        {
            Input("tap GameUI Retry", "wait 0.3");
        }
    }

    // A cut counts and splits the block; past the limit: red counter, shake, every third try the message.
    [Fact]
    public void SliceCountsUpToTheLimitThenWarns()
    {
        OpenLevel(1);
        Input("swipe -3 1 3 1");
        Assert.Equal("1/2", Text("SliceText"));
        Assert.Equal(new[] { 2f, 2f }, Pieces.Select(b => b.mass));
        Assert.NotEqual(Color.red, Get<Text>("SliceModeText").color);
        Input("swipe 0 3 0 -1");
        Assert.Equal("2/2", Text("SliceText"));
        Assert.Equal(Color.red, Get<Text>("SliceModeText").color);
        Input("swipe -3 1.5 3 1.5");
        Assert.NotEqual(Vector3.zero, Find("Camera").transform.localPosition);
        Input("wait 0.2", "swipe -3 1.5 3 1.5");
        Assert.False(On("MessagePanel"));
        Input("swipe -3 1.5 3 1.5");
        Assert.Equal(4, Pieces.Length);
        Assert.True(On("MaxSliceTutorial"));
        Assert.Equal("2/2", Text("MaxSliceText"));
    }

    // Result after 0.7 s with medals and a congratulation; the unlocked total grows on the first finish only.
    [Fact]
    public void FinishShowsResultAndUnlocksOnce()
    {
        OpenLevel(1);
        Input("swipe -3 1 3 1", "touch Block Star", "wait 0.6");
        Assert.False(On("ResultPanel"));
        Input("wait 1.5", "tap GameUI Retry", "wait 0.5");
        Assert.Equal(3, Medals);
        Assert.Equal("1/2", Text("SliceText"));
        Assert.Contains(Text("ResultPanel.congratText"), Enumerable.Range(0, 5).Select(i => Controller.congratTexts[2, i]));
        Assert.Equal(1, PrefInfo.GetTotalUnlockedLevel(GameMode.normal));
        Replay();
        Assert.Equal("0/2", Text("SliceText"));
        Finish();
        Assert.Equal(1, PrefInfo.GetTotalUnlockedLevel(GameMode.normal));
    }

    // A first 3-medal challenge gives a hint and the present box before the result; next: today's end.
    [Fact]
    public void ChallengePresentBeforeResultThenTodaysEnd()
    {
        Unlock(161);
        OpenLevel(1, GameMode.challenge);
        Input("swipe 0 9 0 9");
        Finish();
        Assert.True(On("PresentBox"));
        Assert.False(On("ResultPanel"));
        Assert.Equal(1, Hints);
        Input("tap PresentBox Close", "wait 2");
        Assert.Equal(3, Medals);
        Assert.Equal(1, PrefInfo.GetTotalUnlockedLevel(GameMode.challenge));
        Input("tap ResultPanel NextLevel", "wait 1");
        Assert.Contains("你完成了今天的挑战", Screen);
        Assert.True(On("Menu"));
    }

    // Reaching a hardest-mode phase shows the confirm panel once; the next level starts after the flash.
    [Fact]
    public void NextLevelConfirmsHardestPhaseOnce()
    {
        Unlock(29);
        OpenLevel(30);
        Finish();
        Input("tap ResultPanel NextLevel", "wait 0.5");
        Assert.True(On("ConfirmPanel"));
        Assert.Equal("1", Text("ConfirmPanel.chapterText"));
        Assert.Equal(Level("0</color>30"), Text("LevelText"));
        Input("tap ConfirmPanel Close", "wait 0.1");
        Assert.True(On("FlashImage"));
        Input("wait 0.5");
        Assert.Equal(Level("0</color>31"), Text("LevelText"));
        Input("tap GameUI Back", "wait 1", "tap Menu SelectLevel 30", "wait 1");
        Finish();
        Input("tap ResultPanel NextLevel", "tap ResultPanel NextLevel", "wait 0.6");
        Assert.False(On("ConfirmPanel"));
        Assert.Equal(31, Game.selectedLevelData.level);
        Assert.Equal(1, PrefInfo.GetHardestModePhase());
    }

    // The last level ends a chapter: the coming-levels notice, firework and medal message, then thanks and the menu.
    [Fact]
    public void LastLevelShowsChapterMessageThenThanks()
    {
        Unlock(559);
        OpenLevel(560);
        Finish();
        Input("tap ResultPanel NextLevel");
        Assert.Contains("后续关卡正在制作中", Text("MessagePanel.bodyText"));
        Input("tap MessagePanel Close");
        Assert.Contains("Theme19</color>章节", Text("MessagePanel.bodyText"));
        Assert.Contains("3/84 个奖牌", Text("MessagePanel.bodyText"));
        Assert.True(Get<ParticleSystem>("Firework1").isPlaying);
        Input("tap MessagePanel Close", "wait 1");
        Assert.Equal("感谢你玩我们的游戏。", Text("MessagePanel.titleText"));
        Assert.True(On("Menu"));
    }

    // Retry restarts; the worm after 8 retries; the stuck panel once at the 10th, its hint with none saved restarts.
    [Fact]
    public void RetryRestartsAndStuckPanelShowsOnce()
    {
        OpenLevel(1);
        Input("swipe -3 1 3 1");
        Retry(1);
        Assert.Equal("0/2", Text("SliceText"));
        Assert.Single(Pieces);
        Retry(7);
        Assert.True(On("Worm"));
        Retry(1);
        Assert.False(On("HintPanel_Stuck"));
        Input("swipe -3 1 3 1");
        Retry(1);
        Assert.True(On("HintPanel_Stuck"));
        Assert.Equal("1/2", Text("SliceText"));
        Input("tap HintPanel_Stuck Hint", "wait 0.5");
        Assert.False(On("HintPanel_Stuck"));
        Assert.Equal("0/2", Text("SliceText"));
        Retry(1);
        Assert.False(On("HintPanel_Stuck"));
    }

    // Taking the stuck panel's hint shows the cut and does not restart.
    [Fact]
    public void StuckHintShowsTheCutWithoutRestart()
    {
        PrefInfo.SetTotalHint(1);
        OpenLevel(1);
        Retry(9);
        Input("swipe -3 1 3 1");
        Retry(1);
        Input("tap HintPanel_Stuck Hint", "wait 0.5");
        Assert.Equal("1/2", Text("SliceText"));
        Assert.True(On("StartPointer"));
        Assert.Equal(0, Hints);
    }

    // A plate starts its platform once; the ground's mesh comes from its collider.
    [Fact]
    public void PlateStartsPlatformOnceAndGroundHasMesh()
    {
        OpenLevel(1);
        Mesh ground = Get<MeshFilter>("Ground").mesh;
        Assert.Equal(2, ground.triangles.Length / 3);
        Assert.Equal(4f, ground.vertices.Max(v => v.x));
        Assert.NotNull(Get<MeshRenderer>("Ground").material);
        Transform platform = Find("Platform").transform;
        Vector3 start = platform.localPosition;
        Input("touch Block Plate", "wait 0.3");
        Assert.True(platform.localPosition.y > start.y);
        Get<MoveablePlatform>("Platform").Stop();
        start = platform.localPosition;
        Input("touch Block Plate", "wait 0.3");
        Assert.Equal(start, platform.localPosition);
    }

    // In Halloween a ghost pops only for a block of its type, stops, floats away and finishes the level.
    [Fact]
    public void GhostPopsForItsTypeAndFloatsAway()
    {
        Unlock(2);
        OpenLevel(1, GameMode.halloween);
        Assert.True(On("GhostDecorate"));
        Assert.False(On("Theme_normal"));
        Get<Block>("Block").type = (BlockType)1;
        Input("touch Block Ghost");
        Assert.False(Get<Ghost>("Ghost").isActivated);
        Get<Block>("Block").type = BlockType.None;
        Input("touch Block Ghost");
        Transform ghost = Find("Ghost").transform;
        float x = ghost.localPosition.x;
        Input("wait 1.5");
        Assert.Equal(x, ghost.localPosition.x);
        Assert.True(ghost.localPosition.y > -2.5f);
        Input("wait 1.5");
        Assert.False(On("Ghost"));
        Assert.True(On("ResultPanel"));
    }

    // The camera goes to the map's top, after a restart to the first hint; the slider moves it and locks input.
    [Fact]
    public void ChallengeScrollerMovesCameraAndLocksInput()
    {
        Unlock(161);
        OpenLevel(1, GameMode.challenge);
        Assert.True(CameraY > 0f);
        Assert.False(UI.canPress);
        Input("wait 8");
        Assert.True(CameraY > 9.8f);
        Assert.True(UI.canPress);
        Input("tap GameUI Retry", "wait 5");
        Assert.InRange(CameraY, 0.89f, 1.01f);
        Get<Slider>("Scroller").value = 0.5f;
        Assert.Equal(5f, CameraY);
        Input("swipe -3 1 3 1");
        Assert.Equal("0/2", Text("SliceText"));
        Input("tap GameUI OnNotScroll", "swipe -3 1 3 1");
        Assert.Equal("1/2", Text("SliceText"));
    }
}
