/*
 * Registers an ad view with the server for a given ad key, then on the response stores the
 * returned user ad key and shows the ad that matches UserInfo.CurAdsRewardKey. For key 3 a Unity
 * rewarded ad is shown, and only a Finished result calls ReqAdsRewardResult, which starts the
 * reward-result request that sends the stored key back.
 */
using System;
using UnityEngine;
using LitJson;
using UnityEngine.Advertisements;

public class Protocol_AdsReward : ProtocolManager.ProtocolDataBase
{
    public Protocol_AdsReward(int adKey, bool isLoading = true) : base(isLoading)
    {
        AddData("userkey", UserInfo.UserKey);

        AddData("token", UserInfo.UserToken);

        AddData("advkey", adKey);
    }

    public override void SendData()
    {
        base.SendData();
        ProtocolManager.helper.post(API_ID.API_AD_REWARD, ProtocolManager.BaseServerURL + "/adverts/setadverts", _pData);
    }
}

public class ProtocolData_AdsReward : ProtocolManager.ProtocolRecvDataBase
{
    [Serializable]
    public class AdsRewardResult
    {
        public string UserAdvKey;
    }

    public AdsRewardResult Result;

    public override void Process()
    {
        // Stored first because the follow-up result request sends this value as "useradvkey".
        UserInfo.UserAdvKey = Result.UserAdvKey;

        // Keys other than 3 and 4 show no ad.
        switch (UserInfo.CurAdsRewardKey)
        {
            case 3://unity
                SingletonGameObject<AdvertiseManager>.Instance.ShowAds(enumAdType.UnityAds_Reward, result =>
                {
                    switch (result)
                    {
                        // Failed and Skipped grant nothing, and the result request is not sent.
                        case ShowResult.Failed:
                            break;
                        case ShowResult.Skipped:
                            break;
                        case ShowResult.Finished:
                            SingletonGameObject<ProtocolManager>.Instance.ReqAdsRewardResult();
                            break;
                        default:
                            break;
                    }
                });
                break;
            case 4://vungle
                SingletonGameObject<AdvertiseManager>.Instance.ShowAds(enumAdType.Vungle_RewardCount, null);
                break;
        }
    }
}
