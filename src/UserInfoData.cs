/*
 * Serializable per-player records: bubble inventory entries, achievement records and daily prizes.
 * Bubble unlock state and achievement category are computed on each read from the DataLoader
 * tables, using the stored key.
 */
using System;
using static UnityEngine.PlayerPrefs;
using UnityEngine;

#region BubbleInvenInfo
[System.Serializable]
public class BubbleInvenInfo
{
    public int BubbleKey;
    public bool HaveBubble;
    public bool New;

    /// <summary>
    /// An owned bubble is always unlocked. Otherwise LimitType decides: None stays locked, Daily
    /// needs DailyRewardKey at or above LimitValue, and Challenge needs ChallengeGole at or above
    /// it. Any other type throws.
    /// </summary>
    public bool IsUnlock
    {
        get
        {
            if (HaveBubble)
                return true;
            switch ((enumBubbleUnlockType)DataLoader.t_bubbleData[BubbleKey].LimitType)
            {
                case enumBubbleUnlockType.None:
                    return false;
                case enumBubbleUnlockType.Daily:
                    return DataLoader.t_bubbleData[BubbleKey].LimitValue <= UserInfo.DailyRewardKey;
                case enumBubbleUnlockType.Challenge:
                    return DataLoader.t_bubbleData[BubbleKey].LimitValue <= UserInfo.ChallengeGole;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
#endregion

#region Achievement
[System.Serializable]
public class Achievemet
{
    public int AcvKey;
    public int Progress;
    public int Status;
    /// <summary>
    /// Active flag; AchievementManager takes the platform id from an active record of the requested
    /// category.
    /// </summary>
    public bool CurAcv;

    public enumAchieveTypes Category
    {
        get
        {
            // Table codes 1 to 4 map to the four categories below; any other code falls back to
            // PlayGames.
            int category = DataLoader.t_achievement[AcvKey].Category;
            var type = enumAchieveTypes.PlayGames;
            switch (category)
            {
                case 1:
                    type = enumAchieveTypes.PlayGames;
                    break;
                case 2:
                    type = enumAchieveTypes.GetPoints;
                    break;
                case 3:
                    type = enumAchieveTypes.GetJewels;
                    break;
                case 4:
                    type = enumAchieveTypes.GetBubbles;
                    break;
            }
            return type;
        }
    }
}
#endregion

#region DailyPrize
[System.Serializable]
public class DailyPrize
{
    public int PrizeKey;
    public int CoolTime;
}
#endregion
