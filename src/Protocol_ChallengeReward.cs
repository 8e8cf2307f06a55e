/*
 * Claims an achievement reward by achievement key. It then applies the server's jewel total, new
 * current achievement, updated achievement entries and any granted bubbles to UserInfo, and
 * refreshes the top UI so it shows the new state.
 */
using System;
using UnityEngine;
using LitJson;

public class Protocol_ChallengeReward : ProtocolManager.ProtocolDataBase
{
    public Protocol_ChallengeReward(int acvKey, bool isLoading = true) : base(isLoading)
    {
        AddData("userkey", UserInfo.UserKey);

        AddData("token", UserInfo.UserToken);

        AddData("acvkey", acvKey);
    }

    public override void SendData()
    {
        base.SendData();

        ProtocolManager.helper.post(API_ID.API_ACV_REWARD, ProtocolManager.BaseServerURL + "/reward/acvreward", _pData);
    }
}

public class ProtocolData_ChallengeReward : ProtocolManager.ProtocolRecvDataBase
{
    [Serializable]
    public class ChallengeRewardResult
    {
        public int Jewel;
        public int NewAcvKey;
        public BubbleInvenInfo[] Bubble;
        public Achievemet[] Acv;
    }

    public ChallengeRewardResult Result;

    public override void Process()
    {
        // The server returns absolute values, so the local ones are overwritten rather than added
        // to.
        UserInfo.TotalJewel = Result.Jewel;
        UserInfo.AcvKey = Result.NewAcvKey;

        if (Result.Acv != null)
        {
            foreach (var item in Result.Acv)
            {
                // Each returned achievement is marked current with the server's progress and
                // status, and a status of 1 raises the new-achievement popup flag.
                UserInfo.Achievemets[item.AcvKey].CurAcv = true;
                UserInfo.Achievemets[item.AcvKey].Progress = item.Progress;
                UserInfo.Achievemets[item.AcvKey].Status = item.Status;

                if (UserInfo.Achievemets[item.AcvKey].Status == 1)
                {
                    UserInfo.newAcvPopup = 1;
                }

            }
        }
        if (Result.Bubble != null)
        {
            // The flag is set whenever the array is present, even if it is empty.
            UserInfo.newBubblePopup = 1;
            foreach (var item in Result.Bubble)
            {
                UserInfo.BubbleInfos[item.BubbleKey].HaveBubble = true;
            }
        }
        // Set after the loop so the new current achievement is flagged even when the response
        // leaves it out of Acv.
        UserInfo.Achievemets[Result.NewAcvKey].CurAcv = true;
        // GetCurUI returns null on an empty stack, and the Unity object test also rejects a
        // destroyed UI.
        if (SingletonGameObject<UIManager>.Instance.GetCurUI())
        {
            SingletonGameObject<UIManager>.Instance.GetCurUI().Refresh();
        }
    }
}
