/*
 * Handles the guest sync reply, counting S_OK and S_USER_EXIST as success and otherwise showing a
 * login-failure popup. On success it copies account fields into static UserInfo and rebuilds the
 * bubble and achievement entries from the master tables. It then overlays owned bubbles, server
 * achievement progress and the daily prize. Finally it saves the OSID, removes the guest flag from
 * PlayerPrefs and refreshes the open UI.
 */
using System;
using UnityEngine;

public class ProtocolData_GuestSync : ProtocolManager.ProtocolRecvDataBase
{
    public override bool IsSuccess {get { return (Code == (int)enumReturnCode.S_OK || Code == (int)enumReturnCode.S_USER_EXIST); }}

    public GuestSyncResult Result;

    [Serializable]
    public class GuestSyncResult
    {
        public int UserKey;
        public string Token;        
        public string OSID;
        public int BestScore;
        public int Jewel;
        public int LastBubbleKey;
        public int NoAds;
        public BubbleInvenInfo[] Bubble;
        public Achievemet[] Acv;
        public DailyPrize DailyPrize;
        public int AdvCnt;
    }

    public override void Process()
    {
        if (IsSuccess == false)
        {            
            SingletonGameObject<UIManager>.Instance.OpenPopup(
                (int)enumPopups.OK, (int)enumMessage.login_Fail, null, null);
            return;
        }

        SyncUserInfos();
    }

    void SyncUserInfos()
    {
        UserInfo.UserKey = Result.UserKey;
        UserInfo.UserToken = Result.Token;        
        UserInfo.TotalJewel = Result.Jewel;
        UserInfo.BestScore= Result.BestScore;
        UserInfo.LastBubbleKey = Result.LastBubbleKey;
        UserInfo.NoAds = Result.NoAds;
        UserInfo.AccountOSID = Result.OSID;
        Achievemet[] achievements = Result.Acv;
        DailyPrize dailyPrize = Result.DailyPrize;
        BubbleInvenInfo[] bubbles = Result.Bubble;
        UserInfo.AdvCnt = Result.AdvCnt;

        // Play starts with the last bubble the user used.
        UserInfo.CurrentPlayKey = UserInfo.LastBubbleKey;

        // Clearing first lets each master key be added exactly once per sync.
        UserInfo.BubbleInfos.Clear();
        UserInfo.Achievemets.Clear();

        foreach (var pair in DataLoader.t_bubbleData.Data)
        {
            BubbleInvenInfo invenInfo = 
                new BubbleInvenInfo() {BubbleKey = pair.Key};

            UserInfo.BubbleInfos.Add(pair.Key, invenInfo);
        }

        foreach (var pair in DataLoader.t_achievement.Data)
        {
            Achievemet achievemet = new Achievemet() {AcvKey = pair.Key};
            UserInfo.Achievemets.Add(pair.Key, achievemet);
        }

        // Every key in the reply must exist in the tables built above. Unlike login, Bubble, Acv
        // and DailyPrize are read here with no null checks.
        for (int j = 0; j < bubbles.Length; j++)
        {            
            UserInfo.BubbleInfos[bubbles[j].BubbleKey].HaveBubble = true;
        }

        UserInfo.dailyPrize.PrizeKey = dailyPrize.PrizeKey;
        UserInfo.dailyPrize.CoolTime = dailyPrize.CoolTime;
        UserInfo.DailyRewardTime = UserInfo.dailyPrize.CoolTime;

        for (int j = 0; j < achievements.Length; j++)
        {
            UserInfo.Achievemets[achievements[j].AcvKey].Progress =
                achievements[j].Progress;
            UserInfo.Achievemets[achievements[j].AcvKey].Status =
                achievements[j].Status;

            // Marks each achievement the server reported.
            UserInfo.Achievemets[achievements[j].AcvKey].CurAcv = true;
            // DailyRewardTime has just been set from the new daily prize above, so a ready daily
            // prize (0 or less) also raises the achievement popup flag.
            if (UserInfo.Achievemets[achievements[j].AcvKey].Status == 1 || UserInfo.DailyRewardTime <= 0)
            {
                UserInfo.newAcvPopup = 1;
            }
        }

        // With the guest flag gone, a later member-join reply takes the account branch instead of
        // the guest branch.
        PlayerPrefs.SetString(UserInfo.PrefKey_UserOSID, Result.OSID);           
        PlayerPrefs.DeleteKey(UserInfo.PrefKey_IsGuest);
        
        // The refresh runs only when a UI is open.
        if (SingletonGameObject<UIManager>.Instance.GetCurUI())
        {
            SingletonGameObject<UIManager>.Instance.GetCurUI().Refresh();
        }                            
    }
}
