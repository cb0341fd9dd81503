// Stand-in for the Google Play Games plug-in (sign-in and leaderboards): the local user signs in at
// once, and each leaderboard is kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public readonly Dictionary<string, List<long>> Leaderboards = new Dictionary<string, List<long>>();

        public ILocalUser localUser { get; } = new LocalUser();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!Leaderboards.ContainsKey(board))
            {
                Leaderboards[board] = new List<long>();
            }
            Leaderboards[board].Add(score);
            callback(true);
        }

        // The device would show the board; the stand-in logs its scores.
        public void ShowLeaderboardUI(string board)
        {
            Debug.Log("Leaderboard " + board + ": " + (Leaderboards.ContainsKey(board) ? string.Join(", ", Leaderboards[board]) : "no scores"));
        }

        private class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                callback(true);
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public interface OnStateLoadedListener
    {
    }

    public interface AppStateClient
    {
        void LoadState(int slot, OnStateLoadedListener listener);

        void UpdateState(int slot, byte[] data, OnStateLoadedListener listener);
    }
}

namespace GooglePlayGames.OurUtils
{
    // Only here so that the namespace exists.
    internal static class Placeholder
    {
    }
}
