/*
 * Passes a card-combination message to the effects manager, which plays the effect for the given
 * combination, cards and seat. The bomb flag and the callback are handed through as they are.
 */
using System;
using ChinesePokerAI;
using GameBase;
using PokerGames.PDK.Room.Scripts.ModelView.OutCardEffect.ActionPlayer;
using UnityEngine;
using UnityEngine.UI;

namespace PDK
{
    public class CardsCombEffectView : Components.ModelingViewInTime<CardsCombEffectModel>
    {
        [SerializeField] private EffectsMgr m_effectsMgr;

        protected override void UpdateModel(CardsCombEffectModel model, ref float timeTaken)
        {
            m_effectsMgr.playCardsCombEffect(model.comb, model.cardNos,model.seat, model.isBombExploded,model.callback);
        }
    }

    [EventQueueMessage("", "game", Channel = "game.pdk")]
    public class CardsCombEffectModel
    {
        public TCardCombination comb;
        public TCardNo[] cardNos;
        public TSeatType seat;
        public bool isBombExploded; //是否有炸弹爆炸
        /// <summary>
        /// Given to playCardsCombEffect, which decides when it is invoked.
        /// </summary>
        public Action callback;
    }
}
