/*
 * Applies a bubble purchase reply: the jewel balance is replaced, reported achievements are
 * updated and flagged, bought bubbles are marked owned, and the open UI is refreshed.
 */
using System;

public class ProtocolData_ItemPurchase : ProtocolManager.ProtocolRecvDataBase
{
    public ItemPurchaseResult Result;

    [Serializable]
    public class ItemPurchaseResult
    {
        public BubbleInvenInfo[] Bubble;
        public int Jewel;
        public Achievemet[] Acv;
    }

    public override void Process()
    {
        BubbleInvenInfo[] bubbles = Result.Bubble;

        UserInfo.TotalJewel = Result.Jewel;

        // Acv may be absent, but Bubble below is read without a check.
        if (Result.Acv != null)
        {
            Achievemet[] achievements = Result.Acv;
            for (int i = 0; i < achievements.Length; i++)
            {
                UserInfo.Achievemets[achievements[i].AcvKey].CurAcv = true;
                UserInfo.Achievemets[achievements[i].AcvKey].Progress = achievements[i].Progress;
                UserInfo.Achievemets[achievements[i].AcvKey].Status = achievements[i].Status;                

                // The category comes from the local entry. GetBubbles progress is also forwarded
                // to AchievementManager with that achievement's GPGSid from the table.
                if (UserInfo.Achievemets[achievements[i].AcvKey].Category == enumAchieveTypes.GetBubbles)
                {
                    SingletonGameObject<AchievementManager>.Instance.CheckAchievement(enumAchieveTypes.GetBubbles,
                    achievements[i].Progress, DataLoader.t_achievement[achievements[i].AcvKey].GPGSid);
                }

                // Status 1 raises the achievement popup flag.
                if (UserInfo.Achievemets[achievements[i].AcvKey].Status == 1)
                {
                    UserInfo.newAcvPopup = 1;
                }
            }
        }
        for (int i = 0; i < bubbles.Length; i++)
        {
            // Each key must already be in BubbleInfos.
            UserInfo.BubbleInfos[bubbles[i].BubbleKey].HaveBubble = true;
        }

        if (SingletonGameObject<UIManager>.Instance.GetCurUI())
        {
            SingletonGameObject<UIManager>.Instance.GetCurUI().Refresh();
        }
    }
}
