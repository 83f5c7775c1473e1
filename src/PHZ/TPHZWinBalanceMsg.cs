/*
 * Carries the data for the win settlement screen. IsZiMo is true only when the fan-pao seat equals
 * the winning seat and ShowZiMoFlag is also set.
 */
using GameBase;
using ScripCardType;
using Common;

namespace PHZ
{
	// 胡牌结算, 显示结算界面信息
	[EventQueueMessage("", "game", Channel = "game.balance")]
	public struct TPHZWinBalanceMsg
	{
		public TCharacterBase WinPlayer;
        public Common.GameModel.PlayerModel playerModel;
        public int WinIdx;

        public TGameData GameData;
		public bool IsZiMo { get { return GameData.WindCard.FanPaoSeatIndex == GameData.WinSeatIndex && ShowZiMoFlag; } }
		public bool ShowZiMoFlag;
        public int TotalWinCount;
		public string Unit;
	}
}
