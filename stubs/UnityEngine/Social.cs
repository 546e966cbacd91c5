// Stand-in for the Unity engine's social API (a sign-in and leaderboard service, not rebuilt): a local player
// signs in, reported scores are kept per leaderboard in memory and answered ranked.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }

    /// <summary>
    /// Unity's ILocalUser also has authenticated, friends and underage, but here authenticated sits
    /// only on the private class, so it cannot be read through localUser.
    /// </summary>
    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        long value { get; }
        string userID { get; }
        int rank { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            readonly Texture2D m_Image = new Texture2D(64, 64);
            public bool authenticated { get; set; }
            /// <summary>
            /// The name and id are fixed, where Unity reports those of the signed-in platform
            /// account.
            /// </summary>
            public string userName { get { return "Player"; } }
            public string id { get { return "local-player"; } }
            public Texture2D image { get { return m_Image; } }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                if (callback != null)
                    callback(true);
            }
        }

        sealed class Score : IScore
        {
            public long value { get; set; }
            public string userID { get; set; }
            public int rank { get; set; }
        }

        static LocalUser s_LocalUser = new LocalUser();
        static readonly Dictionary<string, Dictionary<string, Score>> s_Boards = new Dictionary<string, Dictionary<string, Score>>();

        public static ILocalUser localUser
        {
            get { return s_LocalUser; }
        }

        /// <summary>
        /// Keeps the best score per user and board; refused while nobody is signed in.
        /// </summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = s_LocalUser.authenticated;
            if (ok)
            {
                Dictionary<string, Score> scores;
                if (!s_Boards.TryGetValue(board, out scores))
                    s_Boards[board] = scores = new Dictionary<string, Score>();
                Score best;
                if (!scores.TryGetValue(s_LocalUser.id, out best) || best.value < score)
                    scores[s_LocalUser.id] = new Score { value = score, userID = s_LocalUser.id };
            }
            if (callback != null)
                callback(ok);
        }

        /// <summary>
        /// The kept scores of the board, best first, ranked from 1.
        /// </summary>
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            List<Score> list = new List<Score>();
            Dictionary<string, Score> scores;
            if (s_Boards.TryGetValue(leaderboardID, out scores))
                list.AddRange(scores.Values);
            list.Sort((a, b) => b.value.CompareTo(a.value));
            for (int i = 0; i < list.Count; i++)
                list[i].rank = i + 1;
            callback(list.ToArray());
        }

        /// <summary>
        /// Only the local player is known to the stand-in.
        /// </summary>
        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            List<IUserProfile> users = new List<IUserProfile>();
            foreach (string id in userIDs)
            {
                if (id == s_LocalUser.id)
                    users.Add(s_LocalUser);
            }
            callback(users.ToArray());
        }

        internal static void Reset()
        {
            s_LocalUser = new LocalUser();
            s_Boards.Clear();
        }
    }
}
