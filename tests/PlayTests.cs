/*
 * Plays whole rounds through the Game and EngineHost helpers and checks scoring, scrolling,
 * pickups, spawning, the result screen, restarts and interstitial counting. Every test calls
 * Game.Start and then clicks TouchStartBtn to enter play. Fly keeps the bubble flying by tapping
 * toward the middle of the current gap. EngineHost.Run advances time with no input, so the bubble
 * falls and the round ends. Manager and Bubble are re-evaluated on every read, so they find the
 * current objects after a scene reload.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    static GameManager Manager => SingletonGameObject<GameManager>.Instance;

    static Transform Bubble => GameObject.FindWithTag("Player").transform;

    /// <summary>
    /// Taps whenever the bubble falls below the middle of the gap, as a player would, for up to
    /// the given time or until the round ends. Returns the taps made.
    /// </summary>
    static int Fly(float seconds)
    {
        var taps = 0;
        // Starting above 0.3 lets the first low reading tap at once; after that, at least 0.3
        // seconds of simulated time must pass between taps.
        var sinceTap = 1f;
        var stage = UnityEngine.Object.FindObjectOfType<Stage>();
        // The loop runs at most 60 iterations per requested second and stops as soon as the state
        // leaves Play. Only iterations without a tap call Step.
        for (var i = 0; i < seconds * 60 && Manager.gs == GameState.Play; i++, sinceTap += Time.deltaTime)
        {
            var p = Bubble.position;
            // FindIndex returns the first up point at or past the bubble, or -1 if there is none.
            // Clamping to 1 keeps k-1 valid, so results of 0 and -1 both use the segment from
            // point 0 to point 1.
            var k = Math.Max(1, stage.upPositions.FindIndex(u => u.x >= p.x));
            // The gap is the narrower end of the segment. For example, up ys 3 and 2.5 with down
            // ys -1 and -1.5 give top 2.5 and bottom -1, so the middle is 0.75 and a tap fires
            // below 0.45.
            var top = Math.Min(stage.upPositions[k - 1].y, stage.upPositions[k].y);
            var bottom = Math.Max(stage.downPositions[k - 1].y, stage.downPositions[k].y);
            if (p.y < (top + bottom) / 2 - 0.3f && sinceTap > 0.3f)
            {
                Game.Tap();
                taps++;
                sinceTap = 0;
            }
            else
            {
                EngineHost.Step();
            }
        }

        return taps;
    }

    /// <summary>
    /// Objects inactive in the hierarchy are skipped, so only live components are counted.
    /// </summary>
    static T[] All<T>() where T : Component
    {
        return EngineHost.AllObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).ToArray();
    }

    [Fact]
    public void RoundScoresEachJumpScrollsMakesLinesAndEndsOnALineWithTheResult()
    {
        Game.Start();
        var jewels = UserInfo.TotalJewel;
        Game.Click("TouchStartBtn");
        Assert.NotNull(Game.Top<UIField>());
        Assert.Equal("1", Game.Label("_txtScore"));
        Assert.True(Game.Playing("main_1"));

        // Forty seconds of steered flight must leave the round still running, with the camera past
        // x 40.
        var taps = Fly(40);
        var stage = UnityEngine.Object.FindObjectOfType<Stage>();
        Assert.Equal(GameState.Play, Manager.gs);
        Assert.True(Camera.main.transform.position.x > 40, "camera scrolls");
        Assert.True(stage.upPositions[0].x > 8, "lines are made ahead");
        Assert.NotEmpty(All<ObjectBase>());
        // The score starts at 1 and each tap adds one, so 12 taps must show 13.
        Assert.Equal((taps + 1).ToString(), Game.Label("_txtScore"));
        Assert.Equal((jewels + UserInfo.CurGainJewel).ToString(), Game.Label("Jewel/_txtJewel"));

        // Run(10) with no taps lets the round end. Printed captures the console output of that
        // call so the score report can be checked.
        var output = Game.Printed(() => EngineHost.Run(10));
        var result = Game.Top<UIGameResult>();
        Assert.NotNull(result);
        Assert.False(Game.Playing("main_1"));
        Assert.True(Game.Find<SpriteRenderer>("Player/Sprite").color.a < 0.1f, "the bubble fades");
        Assert.Equal(taps + 1, UserInfo.CurScore);
        // The result screen draws the score as one sprite per digit, so a score of 13 must read
        // num_1 then num_3 across the child sprites of sprScore, in order.
        Assert.Equal(string.Concat((taps + 1).ToString().Select(d => "num_" + d)),
            string.Concat(result.transform.Find("sprScore").GetComponentsInChildren<UISprite>().Select(s => s.spriteName)));
        Assert.True(Game.Find<UISprite>("_imgBestIcon").gameObject.activeSelf);
        Assert.Equal(UserInfo.TotalJewel.ToString(), Game.Label("Jewel/_txtJewel"));
        // Once the round ends, the jewels gained in it are added to the saved total.
        Assert.Equal(jewels + UserInfo.CurGainJewel, UserInfo.TotalJewel);
        Assert.Contains("ReportScore YOUR_LEADERBOARD_ID " + (taps + 1), output);
    }

    [Fact]
    public void JewelAddsItsValueAndCapsuleShrinksTheBubbleForItsTime()
    {
        Game.Start();
        Game.Click("TouchStartBtn");
        // Loading the jewel at the bubble's position makes a single Step enough for the pickup.
        // Row 4 of the item table supplies its value.
        var jewel = ResourceManager.LoadResource(enumPathType.Objects, "Jewel", Bubble.position).GetComponent<Jewel>();
        jewel.Init(ObjectType.Jewel, 4);
        EngineHost.Step();
        Assert.Equal((UserInfo.TotalJewel).ToString(), Game.Label("Jewel/_txtJewel"));
        Assert.Equal(DataLoader.t_item[4].ItemValue, UserInfo.CurGainJewel);
        // Unity's overloaded == treats a destroyed object as null, so this checks that the jewel
        // was removed.
        Assert.True(jewel == null);

        var capsule = ResourceManager.LoadResource(enumPathType.Objects, "Capsule", Bubble.position).GetComponent<Capsule>();
        capsule.Init(ObjectType.Item, 6);
        EngineHost.Step();
        // Row 6's ItemValue is treated as the shrink time in seconds. Half a second before it ends
        // the bubble is still 0.75; one second later it is back to 1.
        Assert.Equal(0.75f, Bubble.localScale.x);
        Fly(DataLoader.t_item[6].ItemValue - 0.5f);
        Assert.Equal(0.75f, Bubble.localScale.x);
        Fly(1);
        Assert.Equal(1f, Bubble.localScale.x);
    }

    [Fact]
    public void PooledObjectSpawnsWhereAskedAndARollAboveEveryThresholdSpawnsNothing()
    {
        Game.Start();
        Game.Click("TouchStartBtn");
        var spawner = SingletonGameObject<ObjectController>.Instance;
        spawner.ClearAllObjects();
        Assert.Empty(All<ObjectBase>());
        // The spawned object must land exactly at x 9, y -1.
        spawner.SpawnObject(9, -1, 10);
        var spawned = Assert.Single(All<ObjectBase>());
        Assert.Equal((9f, -1f), (spawned.transform.position.x, spawned.transform.position.y));

        // With every jewel and mini chance set to 0 in every row, any roll is above all
        // thresholds, so spawning at x 11 adds nothing and the count stays at one.
        foreach (var row in DataLoader.t_fieldItem.Data.Values)
        {
            row.Jewel1 = row.Jewel2 = row.Jewel3 = row.Jewel4 = row.Jewel5 = row.Mini = 0;
        }
        spawner.SpawnObject(11, 0, 10);
        Assert.Single(All<ObjectBase>());
    }

    [Fact]
    public void RoundWithoutTapsEndsOnTheLowerLine()
    {
        Game.Start();
        Game.Click("TouchStartBtn");
        EngineHost.Run(5);
        Assert.NotNull(Game.Top<UIGameResult>());
        // With no taps the bubble sinks below y -1, and the score keeps its starting value of 1.
        Assert.True(Bubble.position.y < -1, "ends on the lower line");
        Assert.Equal(1, UserInfo.CurScore);
    }

    [Fact]
    public void RestartBringsTheMenuBackAndShareHandsOnTheScreenshot()
    {
        Game.Start();
        Game.Click("TouchStartBtn");
        EngineHost.Run(5);
        var output = Game.Printed(() =>
        {
            Game.Click("ShareBtn");
            EngineHost.Run(0.2f);
        });
        // Sharing must write the screenshot under persistentDataPath and print its path.
        var shot = Path.Combine(Application.persistentDataPath, "sharedScreenShot.png");
        Assert.True(File.Exists(shot));
        Assert.Contains(shot, output);

        Game.Click("RestartBtn");
        EngineHost.Run(1);
        Assert.NotNull(Game.Top<UIMain>());
        // Back on the menu, the best score of 1 is shown.
        Assert.Equal("num_1", Game.Find<UISprite>("sprScore/digit0").spriteName);

        // The map manager outlives scene loads: its balance index must start again on each one.
        var mainGameLoads = UserInfo.PlayBalance.Count + 2;
        // This runs two more rounds than PlayBalance has entries, so an index that is not reset
        // would pass the end. BalanceXIDX must be back at 1.
        for (var i = 0; i < mainGameLoads; i++)
        {
            Game.Click("TouchStartBtn");
            EngineHost.Run(5);
            Game.Click("RestartBtn");
            EngineHost.Run(1);
        }

        Assert.NotNull(Game.Top<UIMain>());
        Assert.Equal(1, SingletonGameObject<MapManager>.Instance.BalanceXIDX);
    }

    [Fact]
    public void EveryThirdFinishedRoundShowsAnInterstitialUnlessNoAds()
    {
        Game.Start();
        var output = Game.Printed(() =>
        {
            for (var round = 0; round < 3; round++)
            {
                Game.Click("TouchStartBtn");
                EngineHost.Run(5);
                Assert.DoesNotContain("show interstitial", Console.Out.ToString());
                // The third round leaves through ShareBtn instead of RestartBtn and the
                // interstitial still shows, so finished rounds are counted, not restarts.
                Game.Click(round < 2 ? "RestartBtn" : "ShareBtn");
                EngineHost.Run(1);
            }
        });
        Assert.Contains("show interstitial", output);

        // A second player with NoAds set plays three rounds and sees no interstitial. The play
        // achievement must still be reported exactly once per round.
        Game.Start("p2");
        UserInfo.NoAds = 1;
        output = Game.Printed(() =>
        {
            for (var round = 0; round < 3; round++)
            {
                Game.Click("TouchStartBtn");
                EngineHost.Run(5);
                Game.Click("RestartBtn");
                EngineHost.Run(1);
            }
        });
        Assert.DoesNotContain("show interstitial", output);
        Assert.Equal(3, output.Split("ReportProgress achievement_play").Length - 1);
    }
}
