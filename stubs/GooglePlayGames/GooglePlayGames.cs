// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi): no account; keeps reported scores and progress and reports them to the host.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
        public static bool Activated;
        // leaderboard id -> best score; achievement id -> progress (percent)
        public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
        public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();

        /// <summary>
        /// Only sets a flag; the real Activate also makes this platform Social.Active.
        /// </summary>
        public static PlayGamesPlatform Activate() { Activated = true; return Instance; }

        /// <summary>
        /// Always calls back true, with no sign-in needed; the real platform needs an authenticated
        /// user and reports failure otherwise.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            long best;
            if (!Scores.TryGetValue(board, out best) || score > best) Scores[board] = score;
            Engine.Report("play games: score " + score + " on " + board);
            if (callback != null) callback(true);
        }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            double old;
            if (!Achievements.TryGetValue(achievementId, out old) || progress > old) Achievements[achievementId] = progress;
            Engine.Report("play games: achievement " + achievementId + " " + progress + "%");
            if (callback != null) callback(true);
        }

        public void ShowLeaderboardUI(string board)
        {
            long best;
            Engine.Report("play games: leaderboard " + board + ": " + (Scores.TryGetValue(board, out best) ? "best score " + best : "no score"));
        }

        internal static void ShowAchievements()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, double> a in Achievements) lines.Add(a.Key + " " + a.Value + "%");
            Engine.Report("play games: achievements: " + (lines.Count == 0 ? "none" : string.Join(", ", lines)));
        }
    }
}
