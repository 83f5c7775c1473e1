/*
 * Asset that turns a seat layout into panel placement. GetAngleSeats picks a GameSeatType from the
 * seat model and returns that type's row of angle seats. Get then finds the UI config for one
 * angle seat; its prefab, anchors and per-view-type positions place a panel.
 * GetPlayerViewIndexConfig finds the table that maps a game seat to a panel index.
 */
using System;
using System.Linq;
using GameBase;
using Components.UI;
using UnityEngine;

namespace Components.PlayerInfo
{
    /// <summary>
    /// 玩家座位配置
    /// </summary>
    [CreateAssetMenu(fileName = "PlayerSeatsConfig.asset")]
    public class PlayerSeatsConfig : ScriptableObject
    {
        /// <summary>
        /// One int array per GameSeatType, indexed by the enum's numeric value.
        /// </summary>
        [ArrayLabel(typeof(GameSeatType))]
        [SerializeField]
        IntArray[] gameSeatConfig;
        [SerializeField]
        private PlayerUIConfig[] playerUICfgs;
        [SerializeField]
        private PlayerViewIndexConfig[] playerViewIndxCfgs;

        /// <summary>
        /// 通过玩家座位布局确定其界面座位号
        /// </summary>
        /// <returns></returns>
        public int[] GetAngleSeats(PlayerSeatModel model)
        {
            // Any layout other than clockwise uses the Mahjong row, whatever the player count. For
            // example, clockwise with 4 players picks Poker4.
            var gameSeatType = GameSeatType.Mahjong;
            if (model.seatType == PlayerSeatType.Clockwis)
            {
                switch (model.playerCount)
                {
                    case 3:
                        gameSeatType = GameSeatType.Poker3;
                        break;
                    case 4:
                        gameSeatType = GameSeatType.Poker4;
                        break;
                    case 5:
                        gameSeatType = GameSeatType.Poker5;
                        break;
                    default:
                        // An unsupported clockwise count only logs here and falls through to the
                        // Mahjong row.
                        Debug.LogError("Not supported PlayerSeatModel");
                        break;
                }
            }
            return gameSeatConfig[(int)gameSeatType].array;
        }

        /// <summary>
        /// 根据角度得到配置
        /// </summary>
        /// <param name="angleSeat"></param>
        /// <returns></returns>
        public PlayerUIConfig Get(int angleSeat)
        {
            // Returns the first config with that angle seat, or null when none matches.
            return Array.Find(playerUICfgs, cfg =>
            {
                return cfg.angleSeat == angleSeat;
            });
        }
        /// <summary>
        /// 根据座位模型获取会话玩家显示界面索引号
        /// </summary>
        /// <param name="playerSeatModel"></param>
        /// <returns></returns>
        public PlayerViewIndexConfig GetPlayerViewIndexConfig(PlayerSeatModel playerSeatModel)
        {
            // Matching relies on the seat model's Equals. First throws when no entry matches,
            // unlike Get, which returns null.
            return playerViewIndxCfgs.First(cfg =>
            {
                return cfg.seatModel.Equals(playerSeatModel);
            });
        }
    }

    [Serializable]
    public class PlayerUIConfig
    {
        public int angleSeat;
        /// <summary>
        /// 锚点
        /// </summary>
        public Vector4 anchorType;
        /// <summary>
        /// 三种显示类型的锚点
        /// </summary>
        [ArrayLabel(typeof(ViewType))]
        public Vector3[] anchorPosList;
        public PlayerPanelView prefab;

        public Vector3 GetAnchorPos(ViewType viewType)
        {
            // The view type's numeric value is the index into anchorPosList.
            return anchorPosList.SafeGet<Vector3>((int)viewType);
        }
    }

    [Serializable]
    public class PlayerViewIndexConfig
    {
        public PlayerSeatModel seatModel;
        /// <summary>
        /// <para>GameSeatType 所指定的座位（最大支持5个玩家）对应的界面。</para>
        /// <para>ex：在调用 <see cref="PlayerViewHub.Instance.panels"/> 时</para>
        /// <para>需要先将GameSeatType下的座位类型通过查找 <see cref="gameSeatTypeToViewIdxConfig"/> 表转换后再对应</para>
        /// </summary>
        public IntArray gameSeatTypeToViewIdxConfig;

        public int GetViewIdx(TSeatType seat)
        {
            // The seat's numeric value indexes the table. For example, a seat with value 2 returns
            // entry 2, which is the panel index for that seat.
            return gameSeatTypeToViewIdxConfig[(int)seat];
        }
    }
}
