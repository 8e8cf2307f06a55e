/*
 * Forwards achievement progress to GamePlatformManager and returns early for guest players; when
 * no ID is given, it looks one up from the player's records.
 */
using static UnityEngine.PlayerPrefs;
using UnityEngine;

public class AchievementManager : SingletonGameObject<AchievementManager>
{
    public void Initialize()
    {
    }

    public void CheckAchievement(enumAchieveTypes type, int value = 0, string achievementID = "")
    {
        if (HasKey(UserInfo.PrefKey_IsGuest))
            return;

        var it = UserInfo.Achievemets.GetEnumerator();

        // The ID comes from an active (CurAcv) record of this category. If several match, the last
        // one visited wins, and if none match nothing is reported.
        if (string.IsNullOrEmpty(achievementID))
        {
            while (it.MoveNext())
            {
                if (it.Current.Value.Category == type)
                {
                    if (it.Current.Value.CurAcv)
                        achievementID = DataLoader.t_achievement[it.Current.Value.AcvKey].GPGSid;
                }
            }
        }

        if (!string.IsNullOrEmpty(achievementID))
        {
            SingletonGameObject<GamePlatformManager>.Instance.SetAchievement(type, value, achievementID);
        }
    }
}
