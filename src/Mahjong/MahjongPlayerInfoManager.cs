/*
 * Gives seat-based access to the base manager's player panels, typed as MahjongPlayerInfo and
 * indexed by WindDirection. A wind's int value is used directly as the array index, so the base
 * array must be ordered by wind, and every entry must be a MahjongPlayerInfo or the casts throw.
 * SetDealer and SetContinuouslyDealer walk every seat and turn the flag on for one wind and off
 * for the rest. The generic subclass narrows the indexer and the enumeration to a more specific
 * panel type.
 */
using System.Linq;

namespace Mahjong
{
    /// <summary>
    /// 麻将玩家信息序列管理器(非泛型，逻辑专用)
    /// </summary>
    public class MahjongPlayerInfoManager : Common.RoomPlayerInfoManager
    {
        // 获取原始玩家列表
        public Common.RoomPlayerInfoSprite[] RawPlayerInfos { get { return base.PlayerInfos; } }

        /// <summary>
        /// 获取指定位置玩家信息
        /// </summary>
        public MahjongPlayerInfo this[WindDirection wind]
        {
            // Throws if the wind's int value is not a valid index or if the entry is not a
            // MahjongPlayerInfo.
            get { return (MahjongPlayerInfo)RawPlayerInfos[(int)wind]; }
        }

        public System.Collections.Generic.IEnumerable<MahjongPlayerInfo> PlayerInfos
        {
            // Cast is lazy, so a wrong-typed entry only throws when the enumeration reaches it.
            get { return RawPlayerInfos.Cast<MahjongPlayerInfo>(); }
        }

        public void SetDealer(WindDirection wind)
        {
            var len = RawPlayerInfos.Length;
            for (int i = 0; i < len; i++)
            {
                // Seat i gets true only when i equals the wind, e.g. wind 2 on four seats gives
                // false, false, true, false.
                this[(WindDirection)i].ToggleDealerFlag(i == (int)wind);
            }
        }
        public void Reset()
        {
            for (int i = 0; i < RawPlayerInfos.Length; i++)
            {
                var player = (MahjongPlayerInfo)RawPlayerInfos[i];
                // Clears each seat's flags and effects through PlayerOut, resets the offline flag,
                // and clears the avatar at the matching TSeatType index.
                player.PlayerOut();
                player.ToggleOfflineFlag(false);
                avatars.Clear((GameBase.TSeatType)i);
            }
            // Runs once after the loop, for all seats.
            avatars.SetAllPlayerIsActive(true);
        }

        public void SetOfflineStatus(WindDirection wind, bool isOffline)
        {
            this[wind].ToggleOfflineFlag(isOffline);
        }

        public void SetContinuouslyDealer(WindDirection wind, int times)
        {
            for (int i = 0; i < RawPlayerInfos.Length; i++)
            {
                var windTmp = (WindDirection)i;
                if (windTmp == wind)
                {
                    // continue skips the false call below, so the chosen seat is shown once with
                    // its count.
                    this[windTmp].TogglerContinuouslyDealerFlag(true, times);
                    continue;
                }
                this[windTmp].TogglerContinuouslyDealerFlag(false);
            }
        }
    }
    public abstract class MahjongPlayerInfoMgrGeneric<PLAYER_INFO> : MahjongPlayerInfoManager
    where PLAYER_INFO : MahjongPlayerInfo
    {
        /// <summary>
        /// 获取指定位置玩家信息
        /// </summary>
        public new PLAYER_INFO this[WindDirection wind]
        {
            // Declared with new, so code that holds the base type still gets the MahjongPlayerInfo
            // indexer. The cast throws if the entry is not PLAYER_INFO.
            get { return (PLAYER_INFO)base[wind]; }
        }

        public new System.Collections.Generic.IEnumerable<PLAYER_INFO> PlayerInfos
        {
            get { return RawPlayerInfos.Cast<PLAYER_INFO>(); }
        }
    }
}
