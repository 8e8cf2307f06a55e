/*
 * Sends the stored user ad key to claim an ad reward. On success it updates the jewel and ad
 * counts, starts the ad cooldown from the advertisement table and shows a reward popup. A failure
 * code instead shows popup text 2040, whose OK action closes the top UI.
 */
using System;
using UnityEngine;
using LitJson;

public class Protocol_AdsRewardResult : ProtocolManager.ProtocolDataBase
{
    public Protocol_AdsRewardResult(bool isLoading = true) : base(isLoading)
    {
        AddData("userkey", UserInfo.UserKey);

        AddData("token", UserInfo.UserToken);

        AddData("useradvkey", UserInfo.UserAdvKey);
    }

    public override void SendData()
    {
        base.SendData();
        ProtocolManager.helper.post(API_ID.API_AD_REWARD_RESULT, ProtocolManager.BaseServerURL + "/adverts/resultadverts", _pData);
    }
}

public class ProtocolData_AdsRewardResult : ProtocolManager.ProtocolRecvDataBase
{
    [Serializable]
    public class AdsRewardResult
    {
        public int Jewel;
        public int AdvCnt;
    }

    public AdsRewardResult Result;

    public override bool IsSuccess
    {
        get
        {
            // Success here means an exact match with ERR_SUCCESS, which replaces the base check.
            return Code == (int)API_ERROR.ERR_SUCCESS;
        }
    }

    public override void Process()
    {
        if (!IsSuccess)
        {
            SingletonGameObject<UIManager>.Instance.OpenPopup(2040, 0, () =>
            {
                SingletonGameObject<UIManager>.Instance.CloseUI();
            });

            return;
        }

        // Computed before TotalJewel is overwritten; for example, a server total of 150 against a
        // local 120 gives 30 in the popup.
        var gainJewel = Result.Jewel - UserInfo.TotalJewel;

        UserInfo.AdvCnt = Result.AdvCnt;
        UserInfo.TotalJewel = Result.Jewel;
        // The remaining time and the absolute next-show time both come from the same CoolTime, in
        // seconds, of the current ad key's row.
        UserInfo.AdsRewardTime = DataLoader.t_advertisement[UserInfo.CurAdsRewardKey].CoolTime;
        UserInfo.setNextShowADTime(DateTime.Now.AddSeconds(DataLoader.t_advertisement[UserInfo.CurAdsRewardKey].CoolTime));

        var popup = SingletonGameObject<UIManager>.Instance.OpenUI(UIType.RewardResult) as UIRewardResult;
        // Text entry 10 is a format string filled with the gained jewels, and the close callback
        // pops this popup.
        popup.Initialize(string.Format(DataLoader.t_textList[10], gainJewel), 1, 0, () =>
        {
            SingletonGameObject<UIManager>.Instance.CloseUI();
        });
    }
}
