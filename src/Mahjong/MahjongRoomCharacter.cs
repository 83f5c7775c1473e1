/*
 * Holds one player's mahjong round state — hand, win data, result flags, scores and dealer flag —
 * on top of TGameRoomCharacter. assign copies this state from another character after the base
 * copy. reset and restartGame clear it, and MakeInfoViewModel passes the dealer flag on to the
 * player info view.
 */
using System.Collections.Generic;
using GameBase;
using Components;
using Components.PlayerInfo;

namespace Mahjong
{
    public class MahjongRoomCharacter : TGameRoomCharacter
    {
        /// <summary>
        /// 牌组
        /// </summary>
        public List<HandGroupInfo> handGroups = new List<HandGroupInfo>();

        /// <summary>
        /// 服务端集合中，手牌的值
        /// </summary>
        public int[] handTileCodes = null;

        /// <summary>
        /// 赢牌信息
        /// </summary>
        public WinInfo[] winInfos = null;

        /// <summary>
        /// 在此仅表示当前角色是赢家或满足赢家条件不为输家
        /// </summary>
        public bool isWinner = false;
        /// <summary>
        /// True only when both flags are set. IsPao instead needs the loser flag without the winner
        /// flag.
        /// </summary>
        public bool IsZimo { get { return isWinner && isLoser; } }

        /// <summary>
        /// 在此仅表示当前角色是输家或满足输家条件不为赢家
        /// </summary>
        public bool isLoser = false;

        public bool IsPao { get { return isLoser && !isWinner; } }

        /// <summary>
        /// 总分
        /// </summary>
        public int totalScore = 0;

        /// <summary>
        /// 结算底分
        /// </summary>
        public int normalScore = 0;

        /// <summary>
        /// 庄家
        /// </summary>
        public bool isDealer;

        public override void assign(TCharacterBase src)
        {
            // Copying from null or onto itself does nothing. When the source is not a
            // MahjongRoomCharacter, the mahjong fields are restored from a copy of this object
            // taken before base.assign, so they keep their current values.
            MahjongRoomCharacter srcp = null;
            if (src != null && src != this)
            {
                if (src is MahjongRoomCharacter)
                {
                    srcp = (MahjongRoomCharacter)src;
                }
                else
                {
                    srcp = (MahjongRoomCharacter)deepCopy();
                }

                base.assign(src);

                restoreInfo(srcp);
            }
        }

        public override void reset()
        {
            // The clearing goes through the virtual restartGame, so subclass overrides run on
            // reset as well.
            base.reset();

            restartGame();
        }

        public virtual void restartGame()
        {
            handGroups.Clear();
            handTileCodes = null;
            winInfos = null;
            isWinner = false;
            isLoser = false;
            totalScore = 0;
            normalScore = 0;
            isDealer = false;
        }

        public override TCharacterBase deepCopy()
        {
            // Creates the copy through assign, so the copy shares hand group objects with this
            // character.
            MahjongRoomCharacter ret = new MahjongRoomCharacter();
            ret.assign(this);
            return ret;
        }

        void restoreInfo(MahjongRoomCharacter src)
        {
            // Replaces the current groups with those of src. The group objects are shared, not cloned.
            handGroups.Clear();
            handGroups.AddRange(src.handGroups);
            handTileCodes = Utils.CopyArray(src.handTileCodes);
            winInfos = Utils.CopyArray(src.winInfos);
            isWinner = src.isWinner;
            isLoser = src.isLoser;
            totalScore = src.totalScore;
            normalScore = src.normalScore;
            isDealer = src.isDealer;
        }

        public override PlayerInfoViewModel MakeInfoViewModel()
        {
            var ret = base.MakeInfoViewModel();
            ret.IsDealer = isDealer;
            return ret;
        }
    }
}
