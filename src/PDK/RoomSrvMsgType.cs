using ChinesePokerAI;
using GameBase;

namespace PDK
{
    /// <summary>
    /// Server message tags; each value must match the tag the server sends exactly.
    /// </summary>
    public class RoomSrvMsgType
    {
		/**
		 * 王牌
		 */
		public const string sgMakerCard = "<sg_Fan_Pai>";
		/**
		 * 发牌
		 */
		public const string sgDealedCards = "<sg_Fa_Pai>";

		/**
		 * 要求出牌
		 * 参数：玩家可选择出的牌的组合
		 */
		public const string sgRequestToPlayCards = "<sg_Da_Pai_Select>";
		/**
		 * 出牌发来
		 * 参数：[pai1, pai2,...]
		 */
		public const string sgPlayerPlayedCards = "<sg_Da_Pai>";
		/**
		 * 丢牌发来
		 * 参数：[]
		 */
		public const string sgPlayerFoldCards = "<sg_Null_Pai>";
		/**
		 * 出炸弹发来
		 * 参数：[pai1, pai2,...]
		 */
		public const string sgPlayerPlayedBomb = "<sg_Bomb>";
		/**
		 * 牌局结束发来
		 * 参数：赢家id，[牌花色1, 牌点数1, 牌花色2, 牌点数2,...]
		 */
		public const string sgRoundEnd = "<sg_Da_Pai_Result>";
		/**
		 * 发来某个玩家的剩余牌数
		 * 参数：剩余牌数
		 */
		public const string sgPlayerRemainCardsCount = "<sg_CardCount_Hint>";
		/**
		 * 返回玩家牌
		 * 参数：[牌花色1, 牌点数1, 牌花色2, 牌点数2,...]
		 */
		public const string sgPlayerRemainCards = "<sg_Hand_Pai>";
		/**
		 * 牌局计分
		 * 参数：sgPlayerFanInfo结构列表
		 */
		public const string sgGameCompletionInfos = "<sg_Win_Fan>";
		/**
		 * 游戏彻底结束，同场游戏过了n局
		 */
		public const string sgGameOver = "<sg_Game_Over>";
		/**
		 * 报牌相关信息
		 * BaoPaiInfo
		 */
		public const string sgBaoPai = "<sg_BaoPai>";
		/**
		 * 下鱼相关信息
		 * XiaYuInfo
		 */
		public const string sgXiaYu = "<sg_Xia_Yu>";
        /**
		 * 引导信息
		 */
		public const string sgReviewGuide = "<sg_Review_Guide>";

        /// <summary>
        /// Continuous-dealer update, handled by didReceiveContinucoslyDealer.
        /// </summary>
        public const string sgContinuouslyDealer = "<sg_RemainDealer>";

    }
}
