/*
 * Asset that maps a seat index to a placement for views attached to a player. The index is turned
 * into an angle, either directly or through the seat table, and the first transform entry with
 * that angle supplies the local position.
 */
using System;
using Components.PlayerInfo;
using UnityEngine;

namespace Components.ServerEvent
{
    [CreateAssetMenu(fileName = "attachPlayerViewConfig.asset")]
    public class AttachPlayerViewConfig : ScriptableObject
    {
        [Serializable]
        public class TransformConfig
        {
            public int angle;
            public Vector2 localPosition;
        }

        [SerializeField]
        TransformConfig[] transformConfigs;

        [SerializeField]
        private PlayerSeatsConfig seatsConfig;

        /// <summary>
        /// 當usingRawIndex=true時,直接以index去找angle值,而不経座位表轉換
        /// </summary>
        [SerializeField]
        private bool usingRawIndex;

        /// <summary>
        /// 依Index去對應座位圖(PlayerSeatsConfig)上的角度
        /// 並依角度取得座標設定
        /// </summary>
        public TransformConfig GetConfigByIndex(PlayerSeatModel seatModel, int index)
        {
            var angle = usingRawIndex ? index : seatsConfig.GetAngleSeats(seatModel)[index];
            // Returns null when no entry has the angle. If several entries share an angle, only
            // the first one in array order is used.
            var conf = System.Linq.Enumerable.FirstOrDefault(transformConfigs, t => t.angle == angle);
            return conf;        
        }
    }
}
