// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: plain, nobody signs in here, so the local user is not authenticated and reported scores are refused (and recorded).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private sealed class LocalUser : ILocalUser
        {
            public bool authenticated => false;
        }

        private static readonly ILocalUser s_LocalUser = new LocalUser();
        private static readonly List<KeyValuePair<string, long>> s_ReportedScores = new List<KeyValuePair<string, long>>();

        public static ILocalUser localUser => s_LocalUser;

        /// <summary>Not Unity API: each score the game tried to report, by leaderboard id.</summary>
        public static IReadOnlyList<KeyValuePair<string, long>> ReportedScores => s_ReportedScores;

        internal static void ResetStandIn() => s_ReportedScores.Clear();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            s_ReportedScores.Add(new KeyValuePair<string, long>(board, score));
            callback?.Invoke(localUser.authenticated);
        }
    }
}
