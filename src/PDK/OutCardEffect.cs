/*
 * Plays a card-out action. History replays and plays with no scene only run the card move and wait
 * the time CardManager returns. A scene with a matching effect group for the seat instead runs an
 * avatar throw, effects and camera moves in a coroutine, while the task waits the group's timeAll.
 * OutCardEffectModel builds the hand-to-out move, using ShuaiPai instead of Out for live plays
 * with a scene. In the animated path, InsertArea's commands are played in two steps: index 0 when
 * the avatar starts and index 1 on finish or skip.
 */
using System.Collections;
using System.Linq;
using System.Threading.Tasks; 
using Components.Avatar;
using Components.Card;
using static DebugWrapper;
using GameBase;
using ChinesePokerAI;
using Nornerio.Bamboo.Prop.Data.Stored.GameAction;
using PokerGames.PDK.Room.Scripts.ModelView.OutCardEffect;
using PokerGames.PDK.Room.Scripts.ModelView.OutCardEffect.ActionPlayer;
using ViewComponents.Runtime.Script.Ext;
using UnityEngine;
using ViewComponents.Async;

namespace PDK
{
    public class OutCardEffectView : Components.GameAction.GameActionModelingView<OutCardEffectModel>
    {
        [ArrayLabel("玩家0", "玩家1", "玩家2", "玩家3")]
        public PlayerGameActions[] playersGameActionConfig;

        public override Task UpdateView(Components.GameAction.GameActionModel<OutCardEffectModel> model)
        {
            return Handle(model.Scene, model.Action, model.Data);
        }

        private async Task Handle(StoredGameActionScene scene, StoredGameAction action, OutCardEffectModel model)
        {
            // History replays and scene None skip the effect config; they only move the cards and
            // wait the time UpdateModel returns.
            if (model.isInGameHistroy || StoredGameActionScene.None == model.gameActionScene)
            {
                await new WaitForSeconds(cardManager.UpdateModel(model.GetCardCmds()));
            }
            else
            {
                // Takes the first group in this seat's config that matches both action and scene.
                // viewSeat indexes the player array directly.
                var effect = playersGameActionConfig[(int) model.viewSeat].Groups
                    .FirstOrDefault(i => i.action == action && i.scene == scene);
                if (effect == null)
                {
                    await new WaitForSeconds(cardManager.UpdateModel(model.GetCardCmds()));
                }
                else
                {
                    // The coroutine runs on its own, so timeAll, not the animation, decides when
                    // the task completes.
                    StartCoroutine(PlayOutCardAnimation(model, effect));
                    await new WaitForSeconds(effect.timeAll);
                }
            }
        }

        private CardManager cardManager => CardManager.Instance;

        private AvatarAnimHelper.AvatarAnimParameter shuaiPaiParam =
            new AvatarAnimHelper.AvatarAnimParameter(AvatarGesture.WinGame, "pdk_shuaipai",
                "PDK_ShuaiPaiFinish");

        private AvatarAnimHelper.AvatarAnimParameter daShuaiPaiParam =
            new AvatarAnimHelper.AvatarAnimParameter(AvatarGesture.WinGame, "pdk_dashuaipai",
                "PDK_ShuaiPaiFinish");

        

        private AvatarAnimHelper.AvatarAnimParameter duiPaiParam =
            new AvatarAnimHelper.AvatarAnimParameter(AvatarGesture.WinGame, "diupai",
                "Win_DiuPaiFinish");

        private IEnumerator PlayOutCardAnimation(OutCardEffectModel model, GameActionGroup effect)
        {
            //出牌动作很奇怪，用队列操作得到的是：先放置手牌到临时区域中，再放置Out。但其实第一次Out时牌就已经到桌面了
            //不过也只能延用这种特殊效果方法（放置到临时区域中再Out），否则队里中的CardManager获取动作时将会变成None，导致出错
            var showCardFromHands = model.GetCardCmds().InsertArea(new CardAreaId(CardAreaType.Temp, 0)); 
            showCardFromHands[0].isHistory = true;

            // Turns the camera toward the acting seat's avatar; ResetLook after the animation
            // turns it back.
            Components.SingletonSceneMonoBehaviour<Components.Cam.CameraManager>.FindInstance.FreeLook(
                    Components.Cam.CameraPresetHelper.RoomAvatarSlope((int) model.viewSeat), false);
            
            AvatarAnimHelper.AvatarAnimParameter param = GetAvatarAnimParameter(model.gameActionScene);

            model.onStartAction?.Invoke();
            // Effects in the group's list start at once, before the avatar animation. whenThrow
            // and whenOnDesktop fire from its start and finish callbacks.
            effect.effects.ForEach(eff => { PlayEffectItem(eff, model); });

            yield return AvatarAnimHelper.Run(
                (int) model.viewSeat,
                param,
                onStart: avatar =>
                {
                    // Roots the temp area at the avatar's right thumb tip, so cards moved there
                    // follow the hand.
                    cardManager.GetCardArea(CardAreaType.Temp, 0).CardRoot =
                        avatar.poi[AvatarPoi.Interest.IndexThumbFingerTipR];
                    cardManager.UpdateModel(showCardFromHands[0]);
                    PlayEffectItem(effect.whenThrow, model);
                },
                onFinish: () =>
                {
                    cardManager.UpdateModel(showCardFromHands[1]);
                    PlayEffectItem(effect.whenOnDesktop, model);
                },
                onSkip: () => { cardManager.UpdateModel(showCardFromHands[1]); });
            Components.SingletonSceneMonoBehaviour<Components.Cam.CameraManager>.FindInstance.ResetLook();
        }

        /// <summary>
        /// Scenes other than CardBomb and CardPlane fall back to the da shuai pai animation.
        /// </summary>
        private AvatarAnimHelper.AvatarAnimParameter GetAvatarAnimParameter(StoredGameActionScene scene)
        {
            AvatarAnimHelper.AvatarAnimParameter param;
            switch (scene)
            {
                case StoredGameActionScene.CardBomb:
                    param = shuaiPaiParam;
                    break;
                case StoredGameActionScene.CardPlane:
                    param = duiPaiParam;
                    break;
                default:
                    param = daShuaiPaiParam;
                    break;
            }

            return param;
        }

        private void PlayEffectItem(Object effectObj, OutCardEffectModel model)
        {
            // When ParseComponent yields no player for this model type, nothing is played.
            effectObj.ParseComponent<IActionPlayer<OutCardEffectModel>>()?.Play(model);
        }
    }

    [EventQueueMessage("", "game", Channel = "game.pdk")]
    [System.Serializable]
    public class OutCardEffectModel
    {
        public TSeatType viewSeat;
        public int cardsInfo;
        public TCardNo[] cardNos;
        public bool isBombExploded; //是否有炸弹爆炸
        /// <summary>
        /// When true, Handle and GetCardCmds both treat the play as a plain Out move with no
        /// effect.
        /// </summary>
        public bool isInGameHistroy;

        public System.Action onStartAction;

        /// <summary>
        /// None means no staged effect. Any other value on a live play selects ShuaiPai and the
        /// effect lookup.
        /// </summary>
        public StoredGameActionScene gameActionScene;

        public CardCmds GetCardCmds()
        {
            var action = CardAction.Out;
            // Uses the same condition as Handle, so history or None always gives Out.
            if (StoredGameActionScene.None              != gameActionScene
                && false == isInGameHistroy)
            {
                action = CardAction.ShuaiPai;
            }
            return new CardCmds(new CardMove(CardAreaType.Hand, (int) viewSeat, cardNos,
                action, CardAreaType.Out, (int) viewSeat, cardsInfo: cardsInfo), isInGameHistroy)
            {
                // onStartAction is attached to the commands here and is also invoked directly in
                // PlayOutCardAnimation.
                onStart = onStartAction
            };

        }
    }
}
