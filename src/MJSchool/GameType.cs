/*
 * Game type codes; Unknown is -1, so the default value 0 is CSMJ.
 */
using UnityEngine;
using Logger = DebugWrapper.Logger;
using static DebugWrapper;

namespace MJSchool
{
    public enum GameType
    {
        Unknown = -1,
        CSMJ    = 0,        // 长沙麻将 Changsha Mahjong
    }
}
