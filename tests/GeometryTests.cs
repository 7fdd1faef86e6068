using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static PolygonGenerator2D;

public class GeometryTests : LevelPlay
{
    static void NoSliceLimit() => Scenes.Set(Map, "isSliceLimit", false);

    // 3 medals within the allowed cuts, 2 at one over, 1 beyond.
    [Fact]
    public void MedalsFollowTheCuts()
    {
        OpenLevel(1);
        for (int cuts = 2; cuts <= 4; cuts++)
        {
            NoSliceLimit();
            for (int i = 0; i < cuts; i++)
            {
                Input("swipe -3 5 3 5");
            }
            Input("touch Block Star", "wait 2");
            Assert.Equal(5 - cuts, Medals);
            Replay();
        }
    }

    // The pieces of a cut add up to the block (a cut through corners too); a swipe that misses splits nothing.
    [Fact]
    public void SplitPiecesAddUpAndMissesSplitNothing()
    {
        OpenLevel(1);
        NoSliceLimit();
        Input("swipe -3 5 3 5", "swipe 0 1 3 1");
        Assert.Single(Pieces);
        Input("swipe -3 1.5 3 1.5");
        Assert.Equal(new[] { 1f, 3f }, Pieces.Select(b => b.mass).OrderBy(m => m));
        Input("swipe -3 -2 3 4");
        Assert.Equal(4, Pieces.Length);
        Assert.Equal(4f, Pieces.Sum(b => b.mass), 4);
    }

    // Ear clipping gives n-2 clockwise triangles covering the polygon, concave or wound either way.
    [Fact]
    public void EarClippingCoversThePolygon()
    {
        Vector2[][] shapes =
        {
            new[] { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 1), new Vector2(1, 1), new Vector2(1, 3), new Vector2(0, 3) },
            new[] { new Vector2(0, 0), new Vector2(1, 3), new Vector2(2, 1), new Vector2(3, 3), new Vector2(4, 0) }
        };
        foreach (Vector2[] shape in shapes)
        {
            Polygon polygon = new Polygon(new List<Vector2>(shape));
            Mesh mesh = GenerateMesh(new GameObject("Shape"), polygon, Vector2.one, Vector2.zero);
            int[] t = mesh.triangles;
            Assert.Equal(shape.Length - 2, t.Length / 3);
            float area = 0f;
            for (int i = 0; i < t.Length; i += 3)
            {
                float signed = Cross(shape[t[i + 1]] - shape[t[i]], shape[t[i + 2]] - shape[t[i]]) / 2f;
                Assert.True(signed < 0f);
                area -= signed;
            }
            Assert.Equal(polygon.Area(), area, 4);
        }
    }

    // The store's paid answer, set by the test itself, grants hints, skips and premium (unpaid: see the hint, skip and premium tests).
    [Fact]
    public void StoreGrantsWhenPaid()
    {
        OpenLevel(1);
        Services.Store.AnswerPaid = true;
        Input("tap GameUI GetMoreHint", "tap GameUI GetMoreSkip", "tap PremiumPanel GetPremium");
        Assert.Equal("5", Text("HintCount"));
        Assert.Equal("5", Text("SkipCount"));
        Assert.False(PrefInfo.IsUsingAd());
    }

    // The social offer needs the remote flag, the minimum level, and counts result screens up to its frequency.
    [Fact]
    public void SocialOfferGating()
    {
        OpenLevel(1);
        Finish();
        Assert.False(On("FacebookPanel"));
        PlayerPrefs.SetInt("FacebookService", 1);
        PlayerPrefs.SetInt("FacebookServiceLevel", 2);
        Replay();
        Finish();
        Assert.False(On("FacebookPanel"));
        PlayerPrefs.SetInt("FacebookServiceLevel", 1);
        PlayerPrefs.SetInt("FacebookServiceFrequent", 2);
        Replay();
        Finish();
        Assert.False(On("FacebookPanel"));
        Replay();
        Finish();
        Assert.True(On("FacebookPanel"));
    }
}
