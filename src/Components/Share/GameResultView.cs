/*
 * Builds and shows a shareable win summary for one player: GameResultViewModel turns either a PHZ
 * win message or a Mahjong room character into strings, and GameResultView puts them into
 * FlagViews, picking the logo from spriteAtlas by game name and the download image by the parsed
 * game type.
 */
namespace Components.Share
{
	using MapMingTang = PHZ.MapMingTang;

	using System;
	using System.Linq;
	using UnityEngine;
	using Components.UI;

	using Common;

	public class GameResultView : ModelingViewInTime<GameResultViewModel>
	{
		public UnityEngine.U2D.SpriteAtlas spriteAtlas;
		[ArrayLabel(typeof(GameType))]
		public Sprite[] downloadImgs;

		public FlagView username;
		public FlagView logo;
		public FlagView mingTangEmpty;
		public FlagView[] mingTangList;
		public FlagView baseInfo;
		public FlagView subInfo;
		public FlagView finalInfo;
		public FlagView finalResult;
		public FlagView tips;
		public FlagView download;

		protected override void UpdateModel(GameResultViewModel model, ref float timeTaken)
		{
			username.Show(model.username);
			logo.Show(this.spriteAtlas.GetSprite(model.game));
			// downloadImgs is indexed by the int value of GameSigns.Parse(model.game), so the
			// array must be long enough for that index.
			download.Show(downloadImgs[(int)GameSigns.Parse(model.game)]);
			int mingTangCount = model.mingTangList.Length;
			mingTangEmpty.Show(mingTangCount == 0); //控制无胡法现实
			// Each slot gets the name at its index or null; with 2 names and 4 slots, slots 2 and
			// 3 get null, and names past the last slot are not shown.
			for (int i = 0; i < this.mingTangList.Length; i++)
			{
				var mingTang = i < mingTangCount ? model.mingTangList[i] : null;
				this.mingTangList[i].Show(mingTang, true);
			}
			baseInfo.Show(model.baseInfo, true);
			subInfo.Show(model.subInfo, true);
			finalInfo.Show(model.finalInfo, true);
			finalResult.Show(model.finalResult, true);
			tips.Show(model.tips, true);
		}
	}

	public class GameResultViewModel
	{
		public string username;
		public string game;
		public string[] mingTangList;
		public string baseInfo;
		public string subInfo;
		public string finalInfo;
		public string finalResult;
		public string tips;
		/// <summary>
		/// Filled as {0} player name, {1} game name from Configs, {2} final result, {3} unit.
		/// </summary>
		public const string txtTips = "您的好友{0}在{1}中人品爆发胡{2}{3}，是兄弟扫码来战！";

		public GameResultViewModel(PHZ.TPHZWinBalanceMsg msg, string gameSign)
		{
			this.username = msg.WinPlayer.m_Name;
			this.game = gameSign;
			// Sorting a clone leaves the message's own array in its order.
			var sortedData = (PHZ.TSingleMingTangInfo[])msg.GameData.WinMingTang.MingTangInfos.Clone();
			// Higher BaseFanCount comes first, ties go to MingTangSorter: for fans 2 and 5, b - a
			// is 3, so the 5 sorts ahead.
			Array.Sort(sortedData, (a, b) =>
			{
				var delta = b.BaseFanCount - a.BaseFanCount;
				delta = delta != 0 ? delta : MapMingTang.MingTangSorter(a.mingTang, b.mingTang);
				return delta;
			});
			this.mingTangList = sortedData
				.Select(m => MapMingTang.FriendlyName(m.mingTang))
				.ToArray();
			this.baseInfo = string.Format("{0}数    {1}", msg.Unit, msg.GameData.WinPaiXing.TunCount);
			this.subInfo = msg.IsZiMo ? "自摸   +1" : null;
			this.finalInfo = string.Format("总{0}数", msg.Unit);
			this.finalResult = msg.TotalWinCount.ToString();
			this.tips = string.Format(txtTips, username, Configs.GetGameConfig(gameSign).GameName, this.finalResult, msg.Unit);
		}

		public GameResultViewModel(Mahjong.MahjongRoomCharacter user, string gameSign= "3DCSMJ")
		{
			this.username = user.m_Name;
			this.game = gameSign;
			var mingtangArray = user.winInfos.Select(m => MapMingTang.ParseServerMsg(m.type)).ToArray();
			Array.Sort(mingtangArray, MapMingTang.MingTangSorter);
			this.mingTangList = mingtangArray
				.Select(MapMingTang.FriendlyName)
				.ToArray();

			var delta = user.totalScore;
			this.baseInfo = string.Format("{0}  +{1}", user.IsZimo ? "自摸" : "胡", delta);
			var csmjUser = user as Mahjong.CSMJRoomCharacter;
			// Only a CSMJRoomCharacter with HasQiShouHu adds a sub line; its score joins the
			// total, so totalScore 6 and qishouhuScore 2 give finalResult 8, and otherwise subInfo
			// stays null.
			if (csmjUser != null && csmjUser.HasQiShouHu)
			{
				this.subInfo = string.Format("起手胡 +{0}", csmjUser.qishouhuScore);
				delta += csmjUser.qishouhuScore;
			}
			this.finalInfo = "总番数";
			this.finalResult = delta.ToString();
			this.tips = string.Format(txtTips, username, Configs.GetGameConfig(gameSign).GameName, this.finalResult, "番");
		}
	}
}
