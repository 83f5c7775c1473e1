/*
 * Plays a seat's card-throw animation with a level badge, effects and a delayed money change,
 * skipping actions flagged as history. UpdateModel reports the first action effect's timeAll as
 * the time taken, while a coroutine runs the avatar animation: the avatar's thumb tip becomes the
 * temp card area's root, the first card model is passed to the card manager with the throw effect,
 * the second with the desktop effect, then the camera resets and the money view updates after
 * tMoneyChangeDelay.
 */
using UnityEngine;
using Components;
using System.Collections;
using Common.GameModel.View;
using DG.Tweening;
using Components.Avatar;
using Components.Cam;
using Components.PlayerInfo;
using GameBase;
using PDK;
using Components.Card;

namespace SDH.View
{
    public class ChongGuanView : ModelingViewInTime<ChongGuanModel>
    {
        [SerializeField] private NewMoneyChangeView money;

        [SerializeField] private PlayerSeatsConfig playerSeatsConfig;

        [SerializeField] private PlayerOutCardEffects[] playersEffect;

        [SerializeField] private Material levelMat;

        [SerializeField] private Texture[] levelTex;

        [SerializeField] private float tMoneyChangeDelay = 0.5f;

        [SerializeField] private bool playFxAudio;

        private CardManager cardMgr
        {
            get { return CardManager.Instance; }
        }

        /// <summary>
        /// One parameter set reused by every throw.
        /// </summary>
        private AvatarAnimHelper.AvatarAnimParameter animParam =
            new AvatarAnimHelper.AvatarAnimParameter(AvatarGesture.WinGame,
                "pdk_dashuaipai",
                "PDK_ShuaiPaiFinish");

        protected override void UpdateModel(ChongGuanModel model, ref float timeTaken)
        {
            // History actions leave timeTaken as the caller passed it and play nothing.
            if (model.cardActon.isHistory)
                return;
            timeTaken = RunNew(model);
        }

        private float RunNew(ChongGuanModel model)
        {
            var optionObject = playersEffect[model.index];
            var option = optionObject.actionEffects[0];
            var effect = option;
            var time = effect.timeAll;

            if (levelMat != null)
            {
                // level is 1-based: level 2 uses levelTex[1]; 0 or anything above the texture
                // count logs an error and returns 0 before any animation starts.
                if (model.level < 1 || model.level > levelTex.Length)
                {
                    DebugWrapper.LogErrorFormat("#ChongGuanView#SetLevelError!");
                    return 0;
                }

                levelMat.mainTexture = levelTex[model.level - 1];
            }

            StartCoroutine(PlayOutCardAnimation(model));

            return time;
        }

        private IEnumerator PlayOutCardAnimation(ChongGuanModel model)
        {
           
            // Maps the seat number to the view index for the seat model to pick that view's
            // effects.
            var idx = playerSeatsConfig.GetPlayerViewIndexConfig(model.seatModel).GetViewIdx((TSeatType)model.index);
            var effect = playersEffect[idx].actionEffects[0];

            var card = model.cardActon;

            // Both inserted card models are used below, index 0 in the first animation callback
            // and index 1 in the second.
            var showCardFromHands = card.InsertArea(new CardAreaId(CardAreaType.Temp));
            showCardFromHands[0].isHistory = true;

            //放牌丢牌动效			
            SingletonSceneMonoBehaviour<CameraManager>.FindInstance.FreeLook(CameraPresetHelper.RoomAvatarSlope(model.index), false);
            
            // The coroutine waits for the helper's enumerator, so the camera reset and money
            // update follow the whole animation.
            yield return AvatarAnimHelper.Run(model.index, animParam, avatar =>
            {
                 cardMgr.GetCardArea(CardAreaType.Temp).CardRoot = avatar.poi[AvatarPoi.Interest.IndexThumbFingerTipR];
                 cardMgr.UpdateModel(showCardFromHands[0]);
                 PlayEffectItem(effect.throwEffect, null);
            }, () =>
                {
                    cardMgr.UpdateModel(showCardFromHands[1]);
                    
                    System.Action onStart = null;
                    if (playFxAudio)
                    {
                        // Fx audio is attached as the effect's start hook so it plays when the
                        // effect becomes visible, not when it is scheduled.
                        onStart = SDHAudioSourceMgr.Instance.PlayChongGuanFx;
                    }
                    
                    PlayEffectItem(effect.onDestopEffect, onStart);
                }, null);

            //动画播完，相机直接复位
            SingletonSceneMonoBehaviour<CameraManager>.FindInstance.ResetLook();

            {   //延迟更新金豆动画
                yield return new WaitForSeconds(tMoneyChangeDelay);
                money.UpdateModel(model.moneyChange);
            }
        }

        private void PlayEffectItem(EffectItem effectItem, System.Action onStart)
        {
            // An item with no effect object is ignored, including its start hook.
            if (null == effectItem.eff)
            {
                return;
            }

            // Timeline: wait delay, show and run onStart, wait duration, hide; e.g. delay 0.2 and
            // duration 1 keep it visible from 0.2 s to 1.2 s.
            DOTween.Sequence()
                .AppendInterval(effectItem.delay)
                .AppendCallback(() =>
                {
                    effectItem.eff.SetActive(true);
                    if (null != onStart)
                    {
                        onStart();
                    }
                })
                .AppendInterval(effectItem.duration)
                .AppendCallback(() =>
                {
                    effectItem.eff.SetActive(false);
                });
        }
    }
}
