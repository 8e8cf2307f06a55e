// Stand-in for the Google Play Games plug-in: PlayGamesPlatform and GooglePlayGames.BasicApi (not available here).
using System;
using System.Collections.Generic;
using System.Globalization;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
}

namespace GooglePlayGames
{
    /// <summary>
    /// Sign-in succeeds as $BUBBLEPOP_PLAYER_ID when it is set, else fails. Achievement progress
    /// and scores are kept in memory by the instance (InitializeInstance starts a fresh one) and
    /// printed as reported.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform sInstance;

        public static bool DebugLogEnabled;

        private LocalUser mUser = new LocalUser();
        private Dictionary<string, double> mProgress = new Dictionary<string, double>();
        private Dictionary<string, long> mScores = new Dictionary<string, long>();

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new PlayGamesPlatform();
                }
                return sInstance;
            }
        }

        /// <summary>
        /// The configuration is ignored here, whereas the Google Play Games plug-in applies it to
        /// the client it sets up.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            sInstance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return mUser; }
        }

        /// <summary>
        /// Calls back true at once for any id, without the server round trip the Google Play Games
        /// plug-in makes.
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            mProgress[achievementID] = progress;
            Console.WriteLine("[PlayGames] ReportProgress " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture));
            if (callback != null)
            {
                callback(true);
            }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            // Keeps only the latest score for each board, even when it is lower than an earlier
            // one.
            mScores[board] = score;
            Console.WriteLine("[PlayGames] ReportScore " + board + " " + score);
            if (callback != null)
            {
                callback(true);
            }
        }

        /// <summary>
        /// Answers one achievement per distinct non-empty GPGSid of the shipped AchievementData
        /// table, with the progress reported so far; none if the table cannot be read.
        /// </summary>
        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            List<IAchievement> list = new List<IAchievement>();
            try
            {
                Table_Achievement table = new Table_Achievement();
                table.LoadData(Resources.Load("DataTable/AchievementData") as TextAsset);
                HashSet<string> seen = new HashSet<string>();
                foreach (Table_Achievement.AchievementData row in table.Data.Values)
                {
                    if (!string.IsNullOrEmpty(row.GPGSid) && seen.Add(row.GPGSid))
                    {
                        double progress;
                        mProgress.TryGetValue(row.GPGSid, out progress);
                        list.Add(new Achievement(this, row.GPGSid, progress));
                    }
                }
            }
            catch (Exception)
            {
                list.Clear();
            }
            callback(list.ToArray());
        }

        /// <summary>
        /// Only prints, as ShowLeaderboardUI does; the plug-in opens its own achievements or
        /// leaderboard screen.
        /// </summary>
        public void ShowAchievementsUI()
        {
            Console.WriteLine("[PlayGames] ShowAchievementsUI");
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("[PlayGames] ShowLeaderboardUI");
        }

        private class LocalUser : ILocalUser
        {
            public string id { get; private set; } = "";
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool, string> callback)
            {
                string player = Environment.GetEnvironmentVariable("BUBBLEPOP_PLAYER_ID");
                authenticated = !string.IsNullOrEmpty(player);
                id = authenticated ? player : "";
                Console.WriteLine(authenticated ? "[PlayGames] signed in as " + player : "[PlayGames] sign-in failed");
                callback(authenticated, authenticated ? "" : "not signed in");
            }
        }

        private class Achievement : IAchievement
        {
            private PlayGamesPlatform mPlatform;

            public string id { get; private set; }
            public double percentCompleted { get; set; }

            public bool completed
            {
                get { return percentCompleted >= 100.0; }
            }

            public Achievement(PlayGamesPlatform platform, string id, double progress)
            {
                mPlatform = platform;
                this.id = id;
                percentCompleted = progress;
            }

            public void ReportProgress(Action<bool> callback)
            {
                mPlatform.ReportProgress(id, percentCompleted, callback);
            }
        }
    }
}
