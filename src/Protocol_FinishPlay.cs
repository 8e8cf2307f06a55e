/*
 * Submits the finished play's bubble key, score and gained jewels, then applies the best-score
 * flag, jewel total and achievement updates from the response. It also counts down plays between
 * interstitial ads. It feeds jewel, score and play-count progress to the achievement manager, and
 * raises the local progress of the first current PlayGames achievement.
 */
using System;
using UnityEngine;
using LitJson;

public class Protocol_FinishPlay : ProtocolManager.ProtocolDataBase
{
    public Protocol_FinishPlay(bool isLoading = true) : base(isLoading)
    {
        AddData("userkey", UserInfo.UserKey);

        AddData("token", UserInfo.UserToken);

        AddData("bubblekey", UserInfo.CurrentPlayKey);
        
        AddData("score", UserInfo.CurScore);
        
        AddData("jewel", UserInfo.CurGainJewel);
    }

    public override void SendData()
    {
        base.SendData();

        ProtocolManager.helper.post(API_ID.API_FINISH_PLAY, ProtocolManager.BaseServerURL + "/play/playresult", _pData);
    }
}

public class ProtocolData_FinishPlay : ProtocolManager.ProtocolRecvDataBase
{
    [Serializable]
    public class FinishPlayResult
    {
        public bool Best;
        public int Jewel;
        public Achievemet[] Acv;
    }

    public FinishPlayResult Result;

    public override void Process()
    {
        UserInfo.BestGole = Result.Best;
        UserInfo.TotalJewel = Result.Jewel;

        // Decremented on every finished play. Reaching exactly 0 shows an ad and resets the count
        // to 3, so with ads enabled an ad appears every third play.
        UserInfo.admobCnt--;

        if (Result.Acv != null)
        {
            foreach (var item in Result.Acv)
            {
                UserInfo.Achievemets[item.AcvKey].Progress = item.Progress;
                UserInfo.Achievemets[item.AcvKey].Status = item.Status;
                UserInfo.Achievemets[item.AcvKey].CurAcv = true;

                if (UserInfo.Achievemets[item.AcvKey].Status == 1)
                {
                    UserInfo.newAcvPopup = 1;
                }

            }
        }

        // With NoAds equal to 1 no ad is shown and the counter is not reset.
        if (UserInfo.admobCnt == 0 && UserInfo.NoAds != 1)
        {
            UserInfo.admobCnt = 3;
            SingletonGameObject<AdvertiseManager>.Instance.ShowAds(enumAdType.Admob, null);
        }

        // These use the values sent in the request, not values from the response.
        SingletonGameObject<AchievementManager>.Instance.CheckAchievement
            (enumAchieveTypes.GetJewels, UserInfo.CurGainJewel, string.Empty);

        SingletonGameObject<AchievementManager>.Instance.CheckAchievement
            (enumAchieveTypes.GetPoints, UserInfo.CurScore, string.Empty);

        var enumerator = UserInfo.Achievemets.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value.Category == enumAchieveTypes.PlayGames)
            {
                if (enumerator.Current.Value.CurAcv)
                {
                    // Progress is incremented locally before it is reported. The break stops at
                    // the first current PlayGames entry, so at most one achievement advances per
                    // play.
                    SingletonGameObject<AchievementManager>.Instance.CheckAchievement
                        (enumAchieveTypes.PlayGames, ++enumerator.Current.Value.Progress, DataLoader.t_achievement[enumerator.Current.Value.AcvKey].GPGSid);

                    break;
                }
            }

        }
    }
}
