// Stand-in for the Google Play Games plug-in (GooglePlayGames.PlayGamesPlatform): sign-in, leaderboards and achievements kept on this machine.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>
    /// Once activated it is Social.Active. Sign-in always succeeds, as the player of this machine's account.
    /// Reports need a signed-in player; they are kept in ReportedScores / ReportedAchievements and printed to standard error.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static bool DebugLogEnabled;
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

        /// <summary>Every score reported, in order: (leaderboard id, score).</summary>
        public static readonly List<KeyValuePair<string, long>> ReportedScores = new List<KeyValuePair<string, long>>();
        /// <summary>Highest progress (percent) reported per achievement id.</summary>
        public static readonly Dictionary<string, double> ReportedAchievements = new Dictionary<string, double>();

        private readonly PlayGamesLocalUser mLocalUser = new PlayGamesLocalUser();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            Log("activated");
            return Instance;
        }

        public ILocalUser localUser { get { return mLocalUser; } }

        /// <summary>
        /// The plug-in sends the score to Google Play Games services and calls back after the
        /// service answers. Here nothing leaves the machine, and the callback runs before this
        /// method returns.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = mLocalUser.authenticated;
            if (ok) ReportedScores.Add(new KeyValuePair<string, long>(board, score));
            Console.Error.WriteLine("[PlayGames] ReportScore " + board + " " + score + (ok ? "" : " refused: not signed in"));
            if (callback != null) callback(ok);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = mLocalUser.authenticated;
            double before;
            if (ok && (!ReportedAchievements.TryGetValue(achievementID, out before) || before < progress))
                ReportedAchievements[achievementID] = progress;
            Console.Error.WriteLine("[PlayGames] ReportProgress " + achievementID + " " + progress + (ok ? "" : " refused: not signed in"));
            if (callback != null) callback(ok);
        }

        public void ShowAchievementsUI() { Console.Error.WriteLine("[PlayGames] achievements screen opened"); }
        public void ShowLeaderboardUI() { Console.Error.WriteLine("[PlayGames] leaderboards screen opened"); }
        public void ShowLeaderboardUI(string leaderboardId) { Console.Error.WriteLine("[PlayGames] leaderboard screen opened: " + leaderboardId); }

        public void SignOut()
        {
            mLocalUser.authenticated = false;
            Log("signed out");
        }

        private static void Log(string text) { if (DebugLogEnabled) Console.Error.WriteLine("[PlayGames] " + text); }

        private class PlayGamesLocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public string userName { get { return authenticated ? Environment.UserName : string.Empty; } }
            public string id
            {
                // The plug-in gets the player id from the service. Here the id is "g" followed by
                // the first four bytes of the MD5 hash of the local user name, read as an unsigned
                // integer, so it stays the same for one account. It is "0" while signed out.
                get { return authenticated ? "g" + BitConverter.ToUInt32(MD5.HashData(Encoding.UTF8.GetBytes(Environment.UserName)), 0) : "0"; }
            }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Log("signed in as " + userName + " (" + id + ")");
                if (callback != null) callback(true);
            }
        }
    }
}
