/*
 * Plays the bao pai effect for one seat when a game-channel message arrives. It then plays two
 * sounds: one chosen by the player's sex and region, and one taking no arguments.
 */
using GameBase;
using PokerGames.PDK.Room.Scripts.ModelView.OutCardEffect.ActionPlayer;
using UnityEngine;
using UnityEngine.UI;

namespace PDK
{
    public class BaoPaiEffectView : Components.ModelingViewInTime<BaoPaiEffectView.Model>
    {
        [SerializeField] private EffectsMgr m_EffectsMgr;

        /// <summary>
        /// timeTaken is left unchanged here.
        /// </summary>
        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            m_EffectsMgr.playBaoPaiEffect(model.stBaoPaiPlayer);
            PDKAudioSourceMgr.instance().playBaoPaiSound(model.sex, model.regionId);
            PDKAudioSourceMgr.instance().playBaoPai();
        }

        [EventQueueMessage("", "game", Channel = "game.pdk")]
        public class Model
        {
            public TSeatType stBaoPaiPlayer;
            public TSex sex;
            public string regionId;
        }
    }
}
