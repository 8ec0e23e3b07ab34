/*
 * Turns the server's leaderboard answer into a list of records, one per entry and in the answer's
 * order, each keeping the entry's id, position and stat value.
 */
using System.Collections.Generic;
using Core.Commands.Social.Playfab;

namespace Leaderboards
{
    /// <summary>
    /// The top of the leaderboard: each record's Name is the player's PlayFab id.
    /// </summary>
    public class Leaderboard
    {
        public readonly List<Record> Records = new List<Record>();

        public Leaderboard(CmdGetLeaderboard.Result.LeaderboardInfo top)
        {
            // A null entry list leaves Records empty rather than null, so callers can loop over it
            // without a check.
            if (top.Leaderboard == null)
                return;

            foreach (var record in top.Leaderboard)
            {
                Records.Add(new Record(record.PlayFabId, record.Position, record.StatValue));
            }
        }

        public class Record
        {
            public readonly string Name;
            public readonly int Position;
            public readonly int Value;

            public Record(string name, int position, int value)
            {
                Name = name;
                Position = position;
                Value = value;
            }
        }
    }
}
