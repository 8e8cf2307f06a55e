/*
 * Drives the main menu's shop, no-ads offer, bubble list, challenge list, daily prize and reward
 * ads through clicks on a booted game, checking labels, jewel totals and UserInfo state. Each test
 * starts a fresh game; the last one then restarts on the same data to check that a cool-down
 * carries over. A purchase made without a prior PurchaseTestHook.ApproveNextPurchase leaves every
 * total unchanged.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Game.Find matches only objects active in the hierarchy, so this is false for a hidden child
    /// as well as for a missing one.
    /// </summary>
    static bool Shown(string path)
    {
        return Game.Find<Transform>(path) != null;
    }

    /// <summary>
    /// Lets the daily prize's and the ad's cool-downs run out (their last second in game frames)
    /// instead of stepping through the hour.
    /// </summary>
    static void PassTime()
    {
        // Math.Min keeps a timer that is already under one second; the two seconds of frames then
        // let the game's own countdown reach zero.
        UserInfo.DailyRewardTime = Math.Min(UserInfo.DailyRewardTime, 1);
        UserInfo.AdsRewardTime = Math.Min(UserInfo.AdsRewardTime, 1);
        EngineHost.Run(2);
    }

    [Fact]
    public void JewelShopShowsTablePricesAndGrantsOnlyAnApprovedPurchase()
    {
        Game.Start();
        var jewels = UserInfo.TotalJewel;
        Game.Click("Icons/Shop");
        Assert.NotNull(Game.Top<UIJewelShop>());
        for (var i = 1; i <= 4; i++)
        {
            Assert.Equal("$" + DataLoader.t_shop[i].IOSPrice, Game.Label("slot_" + i + "/txt_price"));
        }

        Game.Click("frame/slot_1");
        EngineHost.Run(1);
        Assert.Equal(jewels, UserInfo.TotalJewel);

        // Once approved, the same slot adds the RewardValue from the shop table, and the jewel
        // label follows.
        PurchaseTestHook.ApproveNextPurchase();
        Game.Click("frame/slot_1");
        EngineHost.Run(1);
        Assert.Equal(jewels + DataLoader.t_shop[1].RewardValue, UserInfo.TotalJewel);
        Assert.Equal(UserInfo.TotalJewel.ToString(), Game.Label("Jewel/_txtJewel"));

        Game.Click("_backBtn");
        EngineHost.Run(1);
        Assert.NotNull(Game.Top<UIMain>());
    }

    [Fact]
    public void NoAdsOfferClosesOrBuysAndBoughtNoAdsStopsButtonAndBanner()
    {
        Game.Start();
        var jewels = UserInfo.TotalJewel;
        Game.Click("Icons/noads");
        Assert.NotNull(Game.Top<UIPopup>());
        Game.Click("_btnNO");
        Assert.NotNull(Game.Top<UIMain>());

        // OK without an approved purchase returns to the main menu with NoAds still not 1.
        Game.Click("Icons/noads");
        Game.Click("_btnOK");
        EngineHost.Run(1);
        Assert.NotNull(Game.Top<UIMain>());
        Assert.NotEqual(1, UserInfo.NoAds);

        PurchaseTestHook.ApproveNextPurchase();
        Game.Click("Icons/noads");
        Game.Click("_btnOK");
        EngineHost.Run(1);
        Assert.Equal(1, UserInfo.NoAds);
        // Buying no-ads grants no jewels; the button stays disabled, and reopening the main menu
        // through the shop prints no "show banner" line.
        Assert.Equal(jewels, UserInfo.TotalJewel);
        Assert.False(Game.Find<UIButton>("Icons/noads").isEnabled);
        Assert.DoesNotContain("show banner", Game.Printed(() =>
        {
            Game.Click("Icons/Shop");
            Game.Click("_backBtn");
            EngineHost.Run(1);
        }));
        Assert.False(Game.Find<UIButton>("Icons/noads").isEnabled);
    }

    [Fact]
    public void BubbleListShowsCellStatesSelectsAndBuysBubbles()
    {
        Game.Start();
        Game.Click("Icons/bubbleList");
        // Grid cells follow OrderNo, so cell i is checked against rows[i].
        var rows = DataLoader.t_bubbleData.Data.Values.OrderBy(b => b.OrderNo).ToList();
        for (var i = 0; i < rows.Count; i++)
        {
            var cell = "BubbleGridCell" + i + "/bubble_slot";
            Assert.Equal(rows[i].Resource, Game.Find<UISprite>(cell + "/Object").spriteName);
            // LimitType 1 puts "Daily " and 2 puts "Challenge " before LimitValue; any other type
            // leaves the label empty.
            var text = rows[i].LimitType == 1 ? "Daily " : rows[i].LimitType == 2 ? "Challenge " : "";
            Assert.Equal(text == "" ? "" : text + rows[i].LimitValue, Game.Label(cell + "/limitType"));
            var owned = UserInfo.BubbleInfos[rows[i].BubbleKey].HaveBubble;
            // The rock image marks each unowned bubble, and the jewel price label shows only on
            // unowned bubbles without a limit type.
            Assert.Equal(!owned, Shown(cell + "/Object/rockImg"));
            Assert.Equal(text == "" && !owned, Shown(cell + "/img_jewel/Label"));
        }

        // Mint (50) is bought with the new user's 100 jewels, Gold (1000) is too dear.
        Game.Click("BubbleGridCell1/bubble_slot");
        EngineHost.Run(1);
        // The cost is the row's LimitValue, and the cell's jewel image is hidden once the bubble
        // is bought.
        Assert.Equal(100 - rows[1].LimitValue, UserInfo.TotalJewel);
        Assert.Equal(UserInfo.TotalJewel.ToString(), Game.Label("Jewel/_txtJewel"));
        Assert.False(Shown("BubbleGridCell1/bubble_slot/img_jewel"));

        // Cell 3 costs more than the jewels left, so a popup with text 2032 opens instead of a
        // purchase.
        Game.Click("BubbleGridCell3/bubble_slot");
        Assert.NotNull(Game.Top<UIPopup>());
        Assert.Equal(DataLoader.t_textList[2032], Game.Label("UIPopup(Clone)/_txtDesc"));
        Game.Click("_btnOK");

        // Clicking the bubble now owned selects it, and after going back mainScene uses its key.
        Game.Click("BubbleGridCell1/bubble_slot");
        Game.Click("_backBtn");
        EngineHost.Run(1);
        Assert.Equal(rows[1].BubbleKey, UnityEngine.Object.FindObjectOfType<mainScene>().CurrentCharacterKey);
    }

    [Fact]
    public void ClaimableChallengeGivesRewardAndTheNextAchievement()
    {
        // The bubble bought first is why the fourth listed challenge reads 2/2 and can be claimed.
        Game.Start();
        Game.Click("Icons/bubbleList");
        Game.Click("BubbleGridCell1/bubble_slot");
        EngineHost.Run(1);
        Game.Click("_backBtn");
        EngineHost.Run(1);
        Game.Click("Icons/challenge");

        // The listed challenges are those with CurAcv set, ordered by AcvKey; four of them fill
        // listFrame_1 to listFrame_4.
        var slots = UserInfo.Achievemets.Values.Where(a => a.CurAcv).OrderBy(a => a.AcvKey).Select(a => DataLoader.t_achievement[a.AcvKey]).ToList();
        Assert.Equal(4, slots.Count);
        for (var i = 0; i < 4; i++)
        {
            Assert.Equal(DataLoader.t_textList[slots[i].DesTextKey], Game.Label("listFrame_" + (i + 1) + "/Label"));
            Assert.Equal(slots[i].RewardValue.ToString(), Game.Label("listFrame_" + (i + 1) + "/rewardBtn/price"));
        }
        Assert.Equal("0/" + slots[0].RequireCount, Game.Label("listFrame_1/gauge_base/Label"));
        Assert.Equal("2/2", Game.Label("listFrame_4/gauge_base/Label"));
        Assert.False(Game.Find<UIButton>("listFrame_1/rewardBtn").isEnabled);

        var jewels = UserInfo.TotalJewel;
        Game.Click("listFrame_4/rewardBtn");
        EngineHost.Run(1);
        // Text 10 is a format string filled with the reward amount.
        Assert.Equal(string.Format(DataLoader.t_textList[10], slots[3].RewardValue), Game.Label("UIRewardResult(Clone)/_txtDesc"));
        Game.Click("_btnOK");
        Assert.Equal(jewels + slots[3].RewardValue, UserInfo.TotalJewel);
        Assert.Equal(UserInfo.TotalJewel.ToString(), Game.Label("Jewel/_txtJewel"));
        // Exactly one table row names the claimed challenge as RequiredID; it takes over slot 4
        // and keeps the count of 2 against its own RequireCount.
        var next = DataLoader.t_achievement.Data.Values.Single(a => a.RequiredID == slots[3].AchievementKey);
        Assert.Equal(DataLoader.t_textList[next.DesTextKey], Game.Label("listFrame_4/Label"));
        Assert.Equal("2/" + next.RequireCount, Game.Label("listFrame_4/gauge_base/Label"));
    }

    [Fact]
    public void DailyPrizeWhenTimeIsUpGivesJewelsThenABubbleAndRestartsTheTimer()
    {
        Game.Start();
        Game.Click("Icons/challenge");
        // The remaining-time frame shows only while the timer is above zero.
        Assert.Equal(UserInfo.DailyRewardTime > 0, Shown("prize_frame/time_Remaining"));
        PassTime();
        Assert.False(Shown("prize_frame/time_Remaining"));

        var jewels = UserInfo.TotalJewel;
        var first = DataLoader.t_dailyPrize[UserInfo.dailyPrize.PrizeKey];
        Game.Click("prize_frame/imgPrize");
        EngineHost.Run(1);
        Assert.Equal(string.Format(DataLoader.t_textList[10], first.RewardValue), Game.Label("UIRewardResult(Clone)/_txtDesc"));
        Assert.Equal(jewels + first.RewardValue, UserInfo.TotalJewel);
        Game.Click("_btnOK");
        var second = DataLoader.t_dailyPrize[UserInfo.dailyPrize.PrizeKey];
        // Claiming advances PrizeKey and restarts the timer at the next prize's CoolTime, with up
        // to two seconds allowed for frames already run; the label reads hours:minutes:seconds.
        Assert.InRange(UserInfo.DailyRewardTime, second.CoolTime - 2, second.CoolTime);
        Assert.False(Shown("prize_frame/imgPrize"));
        Assert.StartsWith("0:59:", Game.Label("time_Remaining/_txtTime"));

        PassTime();
        Game.Click("prize_frame/imgPrize");
        EngineHost.Run(1);
        Assert.Equal(DataLoader.t_textList[9], Game.Label("UIRewardResult(Clone)/_txtDesc"));
        // The second prize's RewardValue is a bubble key: the result shows that bubble's sprite
        // and the bubble becomes owned.
        Assert.Equal(DataLoader.t_bubbleData[second.RewardValue].Resource, Game.Find<UISprite>("UIRewardResult(Clone)/Sprite").spriteName);
        Assert.True(UserInfo.BubbleInfos[second.RewardValue].HaveBubble);
    }

    [Fact]
    public void RewardAdsAlternateGiveJewelsCoolDownAndStopAtTheDailyLimit()
    {
        Game.Start();
        // Both ad rows share one limit, the sum of their LimitCount; even presses use row 3 and
        // odd presses row 4, each printing its own provider tag.
        var limit = DataLoader.t_advertisement[3].LimitCount + DataLoader.t_advertisement[4].LimitCount;
        for (var n = 0; n < limit; n++)
        {
            var jewels = UserInfo.TotalJewel;
            var printed = Game.Printed(() =>
            {
                Game.Click("Icons/rewardAds");
                EngineHost.Run(1);
            });
            Assert.Contains(n % 2 == 0 ? "[UnityAds]" : "[Vungle]", printed);
            var row = DataLoader.t_advertisement[n % 2 == 0 ? 3 : 4];
            Assert.Equal(string.Format(DataLoader.t_textList[10], row.ItemValue), Game.Label("UIRewardResult(Clone)/_txtDesc"));
            Assert.Equal(jewels + row.ItemValue, UserInfo.TotalJewel);
            Assert.Equal(n + 1, UserInfo.AdvCnt);
            Game.Click("_btnOK");
            Assert.False(Game.Find<UIButton>("Icons/rewardAds").isEnabled);
            // The label begins with the whole minutes left; for example, a CoolTime of 600 leaves
            // 599 s, so the label starts "9:".
            Assert.StartsWith(TimeSpan.FromSeconds(row.CoolTime - 1).Minutes + ":", Game.Label("Icons/rewardAds/_txtTime"));
            PassTime();
        }
        // After the last allowed ad the button stays disabled even though PassTime has run the
        // cool-down out.
        Assert.False(Game.Find<UIButton>("Icons/rewardAds").isEnabled);
    }

    [Fact]
    public void AdCoolDownLeftAtRestartIsTheWholeRemainingTime()
    {
        Game.Start();
        Game.Click("Icons/rewardAds");
        EngineHost.Run(1);

        Game.Start(sameData: true);
        // After one ad and a restart about 590 to 600 seconds remain, so 120 seconds later roughly
        // 470 s are left, shown as "7:".
        Assert.InRange(UserInfo.AdsRewardTime, 590, 600);
        Assert.StartsWith("9:", Game.Label("Icons/rewardAds/_txtTime"));
        EngineHost.Run(120);
        Assert.False(Game.Find<UIButton>("Icons/rewardAds").isEnabled);
        Assert.StartsWith("7:", Game.Label("Icons/rewardAds/_txtTime"));
    }
}
