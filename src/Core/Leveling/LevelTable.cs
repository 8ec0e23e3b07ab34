using System.Collections.Generic;
using UnityEngine;

namespace Core.Leveling
{
    /// <summary>
    /// The levels table from the title data "Levels": the overall exp each level starts at.
    /// </summary>
    public class LevelTable
    {
        private readonly List<LevelInfo> _levels;

        public LevelTable(List<LevelInfo> levels)
        {
            _levels = levels;
        }

        /// <summary>
        /// The rows of the level and of the next one; at the last level, the last two rows.
        /// </summary>
        public LevelAroundResult GetInfoAround(int level)
        {
            var index = Mathf.Clamp(_levels.FindLastIndex(l => l.Level <= level), 0, _levels.Count - 2);
            return new LevelAroundResult(_levels[index], _levels[index + 1], level);
        }
    }

    public sealed class LevelInfo
    {
        public int Level;
        public int Overall;
    }

    public sealed class LevelAroundResult
    {
        public readonly LevelInfo Left;
        public readonly LevelInfo Right;
        public readonly int RequestedLevel;

        public LevelAroundResult(LevelInfo left, LevelInfo right, int requestedLevel)
        {
            Left = left;
            Right = right;
            RequestedLevel = requestedLevel;
        }
    }
}
