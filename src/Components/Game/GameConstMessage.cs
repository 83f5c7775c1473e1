/*
 * Defines two message structs queued as game events: one describes the next-game button and its
 * tips, the other pairs a game type with optional rule data.
 */
using System;
using Common;
using Nornerio.Bamboo.Prop.Data;
using UnityEngine;

using Components.Prop;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;

namespace Components.Game
{
	[GameBase.EventQueueMessage("", "game")]
	public struct NextGameModel
	{
		public bool show;
		public Action onClick;

		public string txtBtn;
		public string txtTips;
		public string txtHighlightTips;

		public NextGameModel(bool show, Action onClick = default(Action))
		{
			this.show = show;
			this.onClick = onClick;

			// Default button text. The tips start null, so they count as empty when the model is
			// shown.
			this.txtBtn = "下一局";
			this.txtTips = null;
			this.txtHighlightTips = null;
		}

		/// <summary>
		/// Runs actionWithOnClick first, then the existing handler, which may be null. The struct
		/// itself is modified and a copy is returned, so the result can be passed on directly.
		/// </summary>
		public NextGameModel WrapOnClick(Action actionWithOnClick)
		{
			var rawAction = onClick;
			onClick = () =>
			{
				actionWithOnClick();
				rawAction?.Invoke();
			};
			return this;
		}
	}
	
	[GameBase.EventQueueMessage("", "game")]
	public struct GameRuleModel
	{
		public Common.GameType game;
		public object ruleData;

		public GameRuleModel(Common.GameType game, object ruleData=null)
		{
			this.game = game;
			this.ruleData = ruleData;
		}

		public GameRuleModel(string gameSign, object ruleData=null)
		{
			this.game = GameSigns.Parse(gameSign);
			this.ruleData = ruleData;
		}
	}

}
