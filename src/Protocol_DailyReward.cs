/*
 * Claims the daily prize for the current prize key. It then marks granted bubbles as owned,
 * applies the jewel gain, advances to the next prize key with its cooldown, updates achievements
 * and opens a reward popup. The previous prize key is captured before it is overwritten, so the
 * popup can describe what was just claimed. A returned jewel total of zero is treated as a
 * non-jewel prize.
 */
using System;
using UnityEngine;
using LitJson;

public class Protocol_DailyReward : ProtocolManager.ProtocolDataBase
{
    public Protocol_DailyReward(bool isLoading = true) : base(isLoading)
    {
        AddData("userkey", UserInfo.UserKey);

        AddData("token", UserInfo.UserToken);

        // The claim uses the locally held prize key, and the response replaces it.
        AddData("prizekey", UserInfo.dailyPrize.PrizeKey);
    }

    public override void SendData()
    {
        base.SendData();

        ProtocolManager.helper.post(API_ID.API_DAILY_REWARD, ProtocolManager.BaseServerURL + "/reward/dailyprize", _pData);
    }
}

public class ProtocolData_DailyReward : ProtocolManager.ProtocolRecvDataBase
{
    [Serializable]
    public class DailyRewardResult
    {
        public BubbleInvenInfo[] Bubble;
        public int Jewel;
        public int DailyPrizeKey;
        public Achievemet[] Acv;
    }

    public DailyRewardResult Result;

    public override void Process()
    {
        if (Result.Bubble != null)
        {
            foreach (var item in Result.Bubble)
            {
                UserInfo.BubbleInfos[item.BubbleKey].HaveBubble = true;
            }
        }
        var prevPrizeKey = UserInfo.dailyPrize.PrizeKey;
        var reward = 1;
        string text = string.Empty;

        // A zero Jewel selects reward type 2 with fixed text 9 and leaves TotalJewel untouched.
        // Otherwise type 1 shows the gain; for example, 500 returned with 450 held gives 50.
        if (Result.Jewel == 0)
        {
            reward = 2;
            text = DataLoader.t_textList[9];
        }
        else
        {
            var gainJewel = Result.Jewel - UserInfo.TotalJewel;

            UserInfo.TotalJewel = Result.Jewel;

            text = string.Format(DataLoader.t_textList[10], gainJewel);
        }


        UserInfo.dailyPrize.PrizeKey = Result.DailyPrizeKey;
        // CoolTime is read from the table row of the new key, so that key must exist in
        // t_dailyPrize.
        UserInfo.dailyPrize.CoolTime = DataLoader.t_dailyPrize[Result.DailyPrizeKey].CoolTime;
        UserInfo.DailyRewardTime = UserInfo.dailyPrize.CoolTime;

        if (Result.Acv != null)
        {
            foreach (var item in Result.Acv)
            {
                UserInfo.Achievemets[item.AcvKey].CurAcv = true;
                UserInfo.Achievemets[item.AcvKey].Progress = item.Progress;
                UserInfo.Achievemets[item.AcvKey].Status = item.Status;
            
                if (UserInfo.Achievemets[item.AcvKey].Status == 1)
                {
                    UserInfo.newAcvPopup = 1;
                }

            }
        }

        // The popup is pushed before the refresh below, so GetCurUI returns this popup and it is
        // the UI that gets refreshed.
        var popup = SingletonGameObject<UIManager>.Instance.OpenUI(UIType.RewardResult) as UIRewardResult;
        popup.Initialize(text, reward, prevPrizeKey, () =>
        {
            SingletonGameObject<UIManager>.Instance.CloseUI();
        });

        if (SingletonGameObject<UIManager>.Instance.GetCurUI())
        {
            SingletonGameObject<UIManager>.Instance.GetCurUI().Refresh();
        }
    }
}
