// Stand-in for Unity's UnityEngine.Social and UnityEngine.SocialPlatforms interfaces (engine not available here).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool, string> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; set; }
        bool completed { get; }
        void ReportProgress(Action<bool> callback);
    }

    /// <summary>
    /// Unity's ISocialPlatform also declares score, leaderboard and user-loading members, which are
    /// left out here.
    /// </summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    /// <summary>
    /// Empty, unlike Unity's GameCenterPlatform, which has members such as
    /// ShowDefaultAchievementCompletionBanner.
    /// </summary>
    public class GameCenterPlatform
    {
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Goes to the active platform, which is the Play Games one unless another is set.
    /// </summary>
    public static class Social
    {
        private static ISocialPlatform sActive;

        public static ISocialPlatform Active
        {
            get { return sActive ?? GooglePlayGames.PlayGamesPlatform.Instance; }
            set { sActive = value; }
        }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }
    }
}
