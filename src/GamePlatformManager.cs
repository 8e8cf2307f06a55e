/*
 * Wraps Google Play Games through Unity's Social API: it activates the platform, signs the player
 * in, and reports achievements and leaderboard scores. Sign-in uses a stored OS id to choose
 * between login, member join and guest join through ProtocolManager. achievementsDic caches the
 * platform's achievement objects by id. Only LoadAchievement fills it, and both successful sign-in
 * and each progress report call it; incremental progress is skipped for ids not in the cache.
 */
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;
using UnityEngine;
using System;

public class GamePlatformManager : SingletonGameObject<GamePlatformManager>
{
    private Dictionary<string, IAchievement> achievementsDic = new Dictionary<string, IAchievement>();
    private Dictionary<int, Table_Achievement.AchievementData> data { get { return DataLoader.t_achievement.Data; } }

    public void Initialize()
    {
        // Activate makes Play Games the Social.Active platform that the rest of this class reports
        // through.
        var config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true; // if set to false, Android logs will not be printed
        PlayGamesPlatform.Activate();
    }

    public void CheckAccountProcess()
    {
        // If the key is stored with a non-empty id, the player logs in with the fresh platform id;
        // if the key is stored but empty, the player joins; if there is no key, the id is saved
        // and the player joins. On failure the player is marked as a guest, which also makes
        // AchievementManager skip all later reports.
        Social.localUser.Authenticate((bool b, string s) => {
            if (b)
            {
                UserInfo.UserType = "Android";
                var os_id = Social.localUser.id;
                if (PlayerPrefs.HasKey(UserInfo.PrefKey_UserOSID))
                {
                    UserInfo.AccountOSID = PlayerPrefs.GetString(UserInfo.PrefKey_UserOSID);
                    if (!string.IsNullOrEmpty(UserInfo.AccountOSID))
                        SingletonGameObject<ProtocolManager>.Instance.ReqUserLogin(os_id);
                    else
                        SingletonGameObject<ProtocolManager>.Instance.ReqMemberJoin(false, os_id);
                }
                else
                {
                    PlayerPrefs.SetString(UserInfo.PrefKey_UserOSID, os_id);
                    SingletonGameObject<ProtocolManager>.Instance.ReqMemberJoin(false, os_id);
                }

                SingletonGameObject<GamePlatformManager>.Instance.LoadAchievement();
            }
            else
            {
                PlayerPrefs.SetString(UserInfo.PrefKey_IsGuest, "true");
                SingletonGameObject<ProtocolManager>.Instance.ReqMemberJoin(true, string.Empty);
            }
        });
    }

    public void LoginWithSyncAccount()
    {
        Social.localUser.Authenticate((bool b, string s) => {
            if (b)
            {
                UserInfo.UserType = "Android";
                UserInfo.AccountOSID = Social.localUser.id;
                SingletonGameObject<ProtocolManager>.Instance.ReqGuestSync();
                LoadAchievement();
            }
            else
            {
                SingletonGameObject<UIManager>.Instance.OpenPopup(2010);
            }
        });
    }

    public void OpenAchievement()
    {
        Social.ShowAchievementsUI();
    }

    public void OpenLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }

    public void SetAchievement(enumAchieveTypes type, float value)
    {
        var it = data.GetEnumerator();
        while (it.MoveNext())
        {
            if (it.Current.Value.Category == (int)type)
            {
                // AchievementType 0 is all-or-nothing: 100% is reported once value reaches
                // RequireCount. Other types add value / RequireCount as a percentage; for example,
                // 5 of 20 adds 25 to the cached percentCompleted.
                if (it.Current.Value.AchievementType == 0)
                {
                    if (it.Current.Value.RequireCount <= value)
                    {
                        Social.Active.ReportProgress(it.Current.Value.GPGSid, 100.0f, b => {
                            LoadAchievement();
                        });
                    }
                }
                else
                {
                    var percent = value / it.Current.Value.RequireCount;
                    IAchievement ac = null;
                    percent *= 100;
                    if(achievementsDic.ContainsKey(it.Current.Value.GPGSid))
                    {
                        ac = achievementsDic[it.Current.Value.GPGSid];
                    }
                    // A row whose id is not cached ends the whole method, so later rows of the
                    // same category are not reported.
                    if (ac == null)
                        return;
                    ac.percentCompleted += percent;
                    ac.ReportProgress(b => {
                        LoadAchievement();
                    });
                }
            }
        }
    }

    public void SetAchievement(enumAchieveTypes type, int value, string achievementID)
    {
        var it = data.GetEnumerator();
        while (it.MoveNext())
        {
            if (it.Current.Value.GPGSid.CompareTo(achievementID) == 0)
            {
                // The float cast avoids integer division (5 / 20 would give 0). The ratio is
                // capped at 1, so 30 of 20 adds 100.
                var percent = value / (float)it.Current.Value.RequireCount;
                if (percent > 1f)
                    percent = 1f;
                IAchievement ac = null;
                percent *= 100;
                if (achievementsDic.ContainsKey(achievementID))
                {
                    ac = achievementsDic[achievementID];
                }
                if (ac == null)
                    return;
                ac.percentCompleted += percent;
                // Each report reloads the cache in its callback, so the cached percentages follow
                // the platform after every report.
                ac.ReportProgress(b =>
                {
                    LoadAchievement();
                });
            }
        }
    }

    public void LoadAchievement()
    {
        Social.Active.LoadAchievements(achievements => {
            // The cache is rebuilt in full from the platform's list each time.
            achievementsDic.Clear();
            for (int i = 0; i < achievements.Length; i++)
            {
                achievementsDic.Add(achievements[i].id, achievements[i]);
            }
        });
    }

    public void SetLeaderBoardScore(int score)
    {
        GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(score, "YOUR_LEADERBOARD_ID", null);
    }

}
