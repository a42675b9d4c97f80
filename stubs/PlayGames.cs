// Stand-in for Google Play Games (GooglePlayGames): sign-in for a local player, leaderboards and
// achievements kept in memory and logged when shown.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static bool DebugLogEnabled;
        /// <summary>A test sets this to make sign-in fail.</summary>
        public static bool signInFails;
        static PlayGamesPlatform instance;
        readonly BasicApi.LocalPlayer player = new BasicApi.LocalPlayer();
        readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        readonly Dictionary<string, int> achievements = new Dictionary<string, int>();

        public static PlayGamesPlatform Activate()
        {
            if (instance == null) instance = new PlayGamesPlatform();
            Social.Active = instance;
            return instance;
        }

        public ILocalUser localUser { get { return player; } }
        public void SignOut() { player.authenticated = false; }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (player.authenticated) scores[board] = Math.Max(score, scores.TryGetValue(board, out long best) ? best : 0);
            callback(player.authenticated);
        }

        public void IncrementAchievement(string id, int steps, Action<bool> callback)
        {
            if (player.authenticated) achievements[id] = steps + (achievements.TryGetValue(id, out int done) ? done : 0);
            callback(player.authenticated);
        }

        public void ShowLeaderboardUI() { Debug.Log("Leaderboards: " + string.Join(", ", scores.Select(s => s.Key + " " + s.Value))); }
        public void ShowAchievementsUI() { Debug.Log("Achievements: " + string.Join(", ", achievements.Select(a => a.Key + " " + a.Value))); }

        internal static void Reset()
        {
            instance = null;
            signInFails = false;
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class LocalPlayer : ILocalUser
    {
        public bool authenticated { get; internal set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = !PlayGamesPlatform.signInFails;
            callback(authenticated);
        }
    }
}
