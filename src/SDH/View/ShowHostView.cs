/*
 * Shows the chosen host token thrown onto the table by the choosing seat's avatar. UpdateModel
 * picks the token by host type; live results play audio and start a coroutine in which the token
 * rides the avatar's right index fingertip, then is thrown to that seat's drop point, paused and
 * flown to hostRoot, while history results place it at once. timeTaken is set to 0 for resets and
 * history and left unchanged for live throws.
 */
using System;
using System.Collections;
using ChinesePokerAI.SDH;
using Components;
using Components.Avatar;
using Components.Cam;
using DG.Tweening;
using GameBase;
using UnityEngine;

namespace SDH.View
{
    public class ShowHostView : ModelingViewInTime<ShowHostView.Model>
    {
        [Serializable]
        public struct Model
        {
            public bool reset;
            public TSeatType seat;
            public TCardHostType hostType;
            public bool isHistory;
            public PlayerVoiceInfo voiceInfo;
        }

        [SerializeField] private string animKey = "poker_dhs";
        
        [Tooltip("最终停留在的位置")]
        [SerializeField]
        private Transform hostRoot;
        
        [Tooltip("各家丢的位置")]
        [SerializeField]
        private Transform[] hostThrowPos;
        
        [SerializeField]
        private HostObject[] hostPrefabs;

        [SerializeField]
        private Vector3 hostInHandOffset;

        [SerializeField]
        private Vector3 hostInHandRot;
        
        [Header("动画参数配置")]
        [Tooltip("从手上丢到牌桌上用时")]
        [SerializeField]
        private float throwTime = 0.3f;
        
        [Tooltip("从丢的地方飞到牌桌左上角用时")]
        [SerializeField]
        private float flyTime = 0.4f;
        
        [Tooltip("丢在桌上后停顿时间")]
        [SerializeField]
        private float pauseTime = 0.2f;
        
        [Tooltip("1阶段动画曲线")]
        [SerializeField]
        private Ease throwEase;

        [Tooltip("2阶段动画曲线")]
        [SerializeField]
        private Ease flyEase;

        HostObject hostObj;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            // The previous token is hidden first, so a reset also clears the table.
            if (hostObj != null) hostObj.gameObject.SetActive(false);

            if (model.reset)
            {
                timeTaken = 0;
                return;
            }

            // Token index follows the TCardHostType values.
            hostObj = hostPrefabs[(int) model.hostType];

            if (!model.isHistory)
            {
                SDHAudioSourceMgr.Instance.PlayChoostHost(model.hostType, model.voiceInfo);

                StartCoroutine(PlayThrowHostAnim(model.seat, hostObj));
            }
            else
            {
                hostObj.Reset(true);
                // History shows the token with its shadow at its parent's origin and skips
                // animation and audio.
                hostObj.transform.localPosition = Vector3.zero;
                timeTaken = 0;
            }
        }

        IEnumerator PlayThrowHostAnim(TSeatType seat, HostObject host)
        {
            // The first callback puts the token in the hand; the second and third both start
            // ThrowHostAnim2 as a separate coroutine, so this enumerator does not wait for the
            // throw itself.
            yield return
                AvatarAnimHelper.Run((int) seat, new AvatarAnimHelper.AvatarAnimParameter(AvatarGesture.WinGame, animKey, "Win_DiuPaiFinish"),
                    avatar =>
                    {
                        SingletonSceneMonoBehaviour<CameraManager>.FindInstance.FreeLook(
                            CameraPresetHelper.RoomAvatarSlope((int)seat), false);

                        host.Reset(false);
                        var parent = avatar.poi[AvatarPoi.Interest.IndexFingerTipR];
                        // Parenting keeps the world pose, then the local offset and rotation pin
                        // it to the fingertip and the scale shrinks to a fifth of its current
                        // value.
                        host.transform.SetParent(parent, true);
                        host.transform.localPosition = hostInHandOffset;
                        host.transform.localRotation = Quaternion.EulerAngles(hostInHandRot);
                        host.transform.localScale *= 0.2f;
                    }
                    , () => { StartCoroutine(ThrowHostAnim2(seat, host)); }
                    , () => { StartCoroutine(ThrowHostAnim2(seat, host)); }
                );
        }

        IEnumerator ThrowHostAnim2(TSeatType seat, HostObject host)
        {
            // Drop point indexed by seat value.
            var dest = hostThrowPos[(int)seat];
            host.transform.SetParent(dest, true);
            host.transform.DOLocalMove(Vector3.zero, throwTime).SetEase(throwEase);
            host.transform.DOScale(Vector3.one, throwTime);
            // All three tweens share throwTime, so waiting on the rotation waits for the whole
            // throw.
            yield return host.transform.DOLocalRotateQuaternion(Quaternion.identity, throwTime).WaitForCompletion();

            // Reparenting keeps the world pose, so the later move to local zero flies it from the
            // drop point into hostRoot.
            host.transform.SetParent(hostRoot, true);
            if (host.shadowObj != null)
            {
                host.shadowObj.SetActive(true);
            }
            host.PlayThrowEffect();
            SingletonSceneMonoBehaviour<CameraManager>.FindInstance.ResetLook();

            yield return new WaitForSeconds(pauseTime);

            // With the default times this stage takes 0.3 + 0.2 + 0.4 = 0.9 s.
            yield return host.transform.DOLocalMove(Vector3.zero, flyTime).SetEase(flyEase).WaitForCompletion();
        }
    }
}
