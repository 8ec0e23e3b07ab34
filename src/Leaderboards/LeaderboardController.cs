using System;
using Core.Commands.Social.Playfab;

namespace Leaderboards
{
    /// <summary>
    /// Reads the season leaderboard from the server.
    /// </summary>
    public class LeaderboardController
    {
        private static LeaderboardController _instance;

        public static LeaderboardController Instance
        {
            get { return _instance ?? (_instance = new LeaderboardController()); }
        }

        /// <summary>
        /// The callback gets false and no leaderboard when the request fails.
        /// </summary>
        public void GetLeaderboard(Action<bool, Leaderboard> callback)
        {
            var cmd = CmdGetLeaderboard.Get();
            cmd.AddListener(result =>
            {
                var data = result as CmdGetLeaderboard.Result;
                callback(data != null, data == null ? null : new Leaderboard(data.top));
            });
            cmd.Execute();
        }
    }
}
