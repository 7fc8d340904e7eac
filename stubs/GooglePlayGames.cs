// Stand-in for the Google Play Games plug-in (not its code): signs in the user named by the
// environment variable PLAY_GAMES_USER (unset or empty, sign-in fails), and logs
// achievements, scores and the screens it is asked for.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        Dictionary<string, int> steps = new Dictionary<string, int>();
        string user;

        /// <summary>
        /// Makes Play Games the platform that Social hands its calls to.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return this; } }

        public void Authenticate(Action<bool> callback)
        {
            string name = Environment.GetEnvironmentVariable("PLAY_GAMES_USER");
            user = string.IsNullOrEmpty(name) ? null : name;
            Debug.Log(user == null ? "Play Games: sign-in failed (PLAY_GAMES_USER is not set)" : "Play Games: signed in as " + user);
            callback(user != null);
        }

        public string GetUserDisplayName()
        {
            return user ?? "";
        }

        public void SignOut()
        {
            user = null;
            Debug.Log("Play Games: signed out");
        }

        public void IncrementAchievement(string id, int add, Action<bool> callback)
        {
            int total;
            steps.TryGetValue(id, out total);
            steps[id] = total + add;
            Debug.Log(string.Format("Play Games: achievement {0} +{1} steps, {2} in all", id, add, steps[id]));
            callback(user != null);
        }

        public void ReportProgress(string id, double progress, Action<bool> callback)
        {
            Debug.Log(string.Format("Play Games: achievement {0} at {1}%", id, progress));
            callback(user != null);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log(string.Format("Play Games: score {0} to {1}", score, board));
            callback(user != null);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Play Games: achievements screen");
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Play Games: leaderboards screen");
        }
    }
}
