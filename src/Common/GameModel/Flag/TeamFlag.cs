/*
 * Serializable seat-to-team mapping; team numbers start at 1 and 0 means the seat has no team.
 */
using System;
using GameBase;
using GameBase.LogModel;
using GameBase.Message.Migration;
using UnityEngine;

namespace Common.GameModel.Flag
{
    [Serializable]
    public struct TeamFlag
    {
        public int index;

        /// <summary>
        /// 0无队伍, 1、2..队伍号
        /// </summary>
        [Header("0无队伍, 1、2..队伍号")]
        public int teamIndex;

        public TeamFlag(int index, int teamId = -1)
        {
            this.index = index;
            // Shifts the id by one: the default -1 or anything lower becomes 0 (no team), id 0
            // becomes team 1 and id 1 becomes team 2.
            teamIndex = Math.Max(0, teamId + 1);
        }
    }
}
