/*
 * Applies queued CardCmds to the scene. For each move it takes cards out of a source area, drawing
 * new cards from the pool when needed, and hands them to a destination area, reporting the longest
 * InCard time back through timeTaken. A reset instead empties every area into the pool and
 * destroys any live card left outside areas. Areas are looked up by type and then index,
 * optionally remapped through indexMapper.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using ChinesePokerAI;
using GameBase;
using Cheers;
using Common;
using UnityEngine.Events;
using Components.Cam;
using UnityEngine.UI;
using Components.WorldInput;
using Components.Attributes;
using SDH;
using Components.Card.Updater;
using Sound;
using PokerGames.SDH.Room.View;

namespace Components.Card {
	using CardAndTransform = KeyValuePair<ICardObject, TransformData>;

	[Serializable]
	public class CardCmdsListenr : UnityEvent<CardCmds> { }

	public class CardManager : ModelingViewInTime<CardCmds> {

        [SerializeField]
        private CardCmdsListenr OnCardCmds;

		[SerializeField]
		private CardPool cardPool;

		[Header("牌区节点，可用菜单自动挂载")]
		[ArrayLabel(typeof(CardAreaType))]
		[SerializeField]
		private CardAreaArray[] areas = null;

		[AllowNone]
		[SerializeField]
		private AngleIndexMapper indexMapper;

		private string Game {
			get { return AppController.GameSign; }
		}

		protected override void UpdateModel(CardCmds model, ref float timeTaken) {
			if (model.reset) {
				Reset();
				return;
			}
			if (model.moves != null) {
				bool isHistory = model.isHistory;
				// When all moves share destination, action and cardsInfo, their cards are gathered
				// into one list and delivered with a single InCard call after the last move.
				bool joint = CanCombine(model.moves);
				CardListObject move = joint ? new CardListObject() : null;
				List<ICardObject> newCards = null;
				for (int i = 0; i < model.moves.Length; i++) {
					var cmd = model.moves[i];
					var srcObj = GetCardArea(cmd.src, cmd.srcIndex);
					var destObj = GetCardArea(cmd.dest, cmd.destIndex);
					if (srcObj == null || destObj == null) {
						DebugWrapper.LogErrorFormat("Invalid Area. {0}, {1} in {2} at {3}.", srcObj != null, destObj != null, cmd, Game);
						continue;
					}
					// The factory lambda records each card it creates in newCards, so the check
					// below can tell that creation happened.
					var outCards = srcObj.OutCard(
						cmd.cards,
						() => cardPool.Create(ref newCards)
					);
					if (newCards != null && newCards.Count > 0) {
						// Cards are expected to be created only when moving out of the Init area;
						// anything else is logged, and the list is cleared before the next move.
						if (srcObj.areaType != CardAreaType.Init) {
							DebugWrapper.LogErrorFormat("Invalid Create card {0} in {1} at {2}",
								string.Join(",", newCards.Select(c => c.Value)), cmd, Game);
						}
						newCards.Clear();
					}
					if (joint) {
						move.AddRange(outCards);
						if (i < model.moves.Length - 1) {
							continue;
						}
					} else {
						move = outCards;
					}
					move.cardsInfo = cmd.cardsInfo;
					move.cardsAction = cmd.action;
					var curTime = destObj.InCard(move, isHistory);
					if(model.onCardsIn != null) {
						model.onCardsIn(move.ToArray(), cmd.action);
					}
					// timeTaken keeps the maximum of the InCard times rather than their sum.
					if (timeTaken < curTime) {
						timeTaken = curTime;
					}
				}
			}
			if (model.onStart != null) {
				model.onStart();
			}
            OnCardCmds.Invoke(model);
		}

		private bool CanCombine(CardMove[] moves) {
			if (moves.Length <= 1) {
				return false;
			}
			// A single move returns false and goes straight to InCard; two moves to Hand[0] with
			// equal action and info return true.
			for (int i = 1; i < moves.Length; ++i) {
				if (moves[i].dest != moves[0].dest || moves[i].destIndex != moves[0].destIndex
					|| moves[i].action != moves[0].action || moves[i].cardsInfo != moves[0].cardsInfo) {
					return false;
				}
			}
			return true;
		}

		public static CardManager Instance { get; private set; }

		private void Awake() {
			Instance = this;
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			Instance = null;
		}

		[ClickMe("清空所有牌")]
		public void Reset() {
			foreach (var cardArr in areas) {
				if (cardArr == null || cardArr.Array == null) {
					continue;
				}
				foreach (var area in cardArr.Array) {
					if (area != null) {
						area.Reset(cardPool.Destroy);
					}
				}
			}
			// Cards still alive after every area was reset belong to no area, so they are logged
			// and returned to the pool.
			foreach (var c in cardPool.LiveCards) {
				var areaLoc = c.cardArea == null ? null : string.Format("{0}-{1}", c.cardArea.areaType, c.cardArea.areaIndex);
				DebugWrapper.LogErrorFormat("Wild card {0} in {1} at {2}", c.Value, areaLoc, Game);
				cardPool.Destroy(c);
			}
		}

		public CardArea GetCardArea(CardAreaId cardAreaId) {
			return GetCardArea(cardAreaId.type, cardAreaId.idx);
		}

		public CardArea GetCardArea(CardAreaType areaType, int index = 0) {
			// indexMapper remaps the index before lookup; a missing area type or index yields
			// null.
			if (indexMapper != null)
				index = indexMapper[index];
			var areaArr = areas.SafeGetWithDefault((int)areaType, null);
			if (areaArr == null || areaArr.Array == null) {
				return null;
			}
			return areaArr.Array.SafeGetWithDefault(index, null);
		}

		public void RebuildArea(CardArea area) {
			area.Rebuild(cardPool.Create);
		}
	}
}
