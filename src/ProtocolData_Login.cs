/*
 * Applies a login reply to static UserInfo: account fields, owned bubbles, the daily prize,
 * achievements, and the play balance table keyed by Xposition, which Stage later reads for line
 * angles. The mainGame scene is loaded last, once all this state is in place.
 */
using System;
using UnityEngine.SceneManagement;

public class ProtocolData_Login : ProtocolManager.ProtocolRecvDataBase
{
    public LoginResult Result;

    [Serializable]
    public class LoginResult
    {
        public int UserKey;
        public string Token;
        public int Jewel;
        public int BestScore;
        public int LastBubbleKey;
        public int NoAds;
        public string OSID;
        public int AdvCnt;
        public BubbleInvenInfo[] Bubble;
        public Achievemet[] Acv;
        public DailyPrize DailyPrize;
        public PlayBalance[] PlayBalance;
    }

    public override void Process()
    {        
        UserInfo.UserKey = Result.UserKey;
        UserInfo.AccountOSID = Result.OSID;
        UserInfo.UserToken = Result.Token;
        UserInfo.BestScore = Result.BestScore;
        UserInfo.TotalJewel = Result.Jewel;
        UserInfo.LastBubbleKey = Result.LastBubbleKey;
        UserInfo.NoAds = Result.NoAds;
        UserInfo.AdvCnt = Result.AdvCnt;

        BubbleInvenInfo[] bubbles = Result.Bubble;
        Achievemet[] achievements = Result.Acv;
        DailyPrize dailyPrize = Result.DailyPrize;
        PlayBalance[] playBalance = Result.PlayBalance;

        // The ad counter restarts at 3 on every login.
        UserInfo.admobCnt = 3;

        // This is copied before the fallback below, so it keeps the server value even when
        // LastBubbleKey is then set to 1.
        UserInfo.CurrentPlayKey = UserInfo.LastBubbleKey;

        // When the reply has no bubbles, entry 1 must already exist in BubbleInfos.
        if (bubbles == null)
        {
            UserInfo.BubbleInfos[1].BubbleKey = 1;            
            UserInfo.LastBubbleKey = 1;
        }
        if (bubbles != null)
        {
            for (int j = 0; j < bubbles.Length; j++)
            {
                UserInfo.BubbleInfos[bubbles[j].BubbleKey].HaveBubble = true;
            }
        }

        // Without a daily prize, DailyRewardTime keeps its earlier value, which the achievement
        // check below still reads.
        if (Result.DailyPrize != null)
        {
            UserInfo.dailyPrize.PrizeKey = dailyPrize.PrizeKey;
            UserInfo.dailyPrize.CoolTime = dailyPrize.CoolTime;
            UserInfo.DailyRewardTime = UserInfo.dailyPrize.CoolTime;
        }

        if (achievements != null)
        {

            for (int j = 0; j < achievements.Length; j++)
            {
                UserInfo.Achievemets[achievements[j].AcvKey].CurAcv = true;
                UserInfo.Achievemets[achievements[j].AcvKey].Progress = achievements[j].Progress;
                UserInfo.Achievemets[achievements[j].AcvKey].Status = achievements[j].Status;
                // Status 1, or a ready daily prize (time 0 or less), raises the popup flag.
                if (UserInfo.Achievemets[achievements[j].AcvKey].Status == 1 || UserInfo.DailyRewardTime <= 0)
                {
                    UserInfo.newAcvPopup = 1;
                }
            }
        }

        if (playBalance != null)
        {
            for (int j = 0; j < playBalance.Length; j++)
            {
                // Each entry is copied into a new object, and a later entry with the same
                // Xposition replaces an earlier one.
                PlayBalance data = new PlayBalance();
                data.Xposition = playBalance[j].Xposition;
                data.LineSpeed = playBalance[j].LineSpeed;
                data.Angle = playBalance[j].Angle;
                data.BubbleSpeed = playBalance[j].BubbleSpeed;
                UserInfo.PlayBalance[playBalance[j].Xposition] = data;
            }
        }
        SceneManager.LoadScene("mainGame");
    }    
}
