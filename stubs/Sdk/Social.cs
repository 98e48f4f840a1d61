// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (its ILocalUser only holds the namespace the game imports): plain, nobody signs in here, so reported scores are refused (and recorded).
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static readonly List<KeyValuePair<string, long>> s_ReportedScores = new List<KeyValuePair<string, long>>();

        /// <summary>Not Unity API: each score the game tried to report, by leaderboard id.</summary>
        public static IReadOnlyList<KeyValuePair<string, long>> ReportedScores => s_ReportedScores;

        internal static void ResetStandIn() => s_ReportedScores.Clear();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            s_ReportedScores.Add(new KeyValuePair<string, long>(board, score));
            callback?.Invoke(false);
        }
    }
}
