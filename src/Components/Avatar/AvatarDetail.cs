/*
 * Shows a detailed view of one seated avatar. The camera moves to a close-up, the avatar turns
 * toward it, other UI fades out and an info panel animates in at the seat's position. A mouse
 * release calls Hide with a delay. Hide flips _isShowing at once and resets the avatars right
 * away, but the camera reset and fade-back run from a delayed coroutine held in _cHide. A Show
 * that comes before that coroutine fires cancels it. DoHide ends by deactivating the GameObject,
 * which runs OnDisable; by then _cHide is null and _isShowing is false, so OnDisable does nothing
 * more.
 */
using Common.GameModel.View;
using DG.Tweening;
using UnityEngine;

namespace Components.Avatar
{
    public class AvatarDetail : MonoBehaviour
    {
        [SerializeField]
        Components.UI.VersusScreen.VersusInfo _info;
        [SerializeField]
        RectTransform[] _seatRects;
        [SerializeField]
        CanvasGroup[] _hideObjects;
        [SerializeField]
        Camera[] _disableCameras;
        [SerializeField]
        Canvas _worldUi;

        public float showAnimTime = 0.3f;
        public float hideDelay = 0.5f;
        public float lookAtCamDuration = 1f;

        bool _isShowing;
        /// <summary>
        /// The info panel's current in or out tween; FadeInfo kills it before starting a new one.
        /// </summary>
        DG.Tweening.Tween _infoTween;
        /// <summary>
        /// A DOTween sequence that fades every CanvasGroup in _hideObjects together.
        /// </summary>
        DG.Tweening.Sequence _hideObjTween;
        Coroutine _cAvatarRndAnim;
        /// <summary>
        /// Pending delayed hide; non-null only between Hide and the delayed ResetLookAndHide.
        /// </summary>
        Coroutine _cHide;

        public PlayerInfo.PlayerInfoViewModel testModel;
        private Common.RoomPlayerAvatar avatars
        {
            get
            {
                return Common.RoomPlayerAvatar.GetInstance(false);
            }
        }

        void Awake()
        {
            // The object starts inactive unless a Show has already run.
            if (!_isShowing)
                gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            // A delayed hide that has not fired yet is finished right away, so the camera is reset
            // and the cameras are re-enabled before the object goes away.
            if (_cHide != null)
            {
                ResetLookAndHide();
            }
            // This is a no-op when the view is not showing, because Hide returns early when
            // _isShowing is false.
            Hide(0);
        }

        void Update()
        {
            // Keeps the world-space canvas bound to whichever camera is currently tagged main,
            // since the main camera can change between shows.
            if (_worldUi.worldCamera != Camera.main)
            {
                _worldUi.worldCamera = Camera.main;
            }

            if (_isShowing)
            {
                // While showing, releasing the left mouse button starts the delayed hide.
                if (Input.GetMouseButtonUp(0))
                    Hide(hideDelay);
            }
        }

        public void Show(int seat)
        {
            PlayerViewHub model = PlayerViewHub.Instance;
            // Only seats already in the player cache are shown; the cached model is cast to
            // PlayerInfoViewModel.
            if (model != null && model.Cache.ContainsKey(seat))
            {
                Show((PlayerInfo.PlayerInfoViewModel)model.Cache[seat], (GameBase.TSeatType)seat);
            }
        }

        public void Show(PlayerInfo.PlayerInfoViewModel infoModel, GameBase.TSeatType seat)
        {
            // Without a main camera the avatar has nothing to look at, so Show does nothing and
            // _isShowing stays false.
            if (Camera.main == null)
            {
                return;
            }

            _isShowing = true;
            // Cancels a hide that is still waiting, so the camera reset and fade-out from an
            // earlier Hide do not undo this Show.
            if (_cHide != null)
            {
                StopCoroutine(_cHide);
                _cHide = null;
            }
            gameObject.SetActive(true);

            // The listed cameras are disabled only after the CanvasGroups finish fading to 0.
            // DoHide re-enables them.
            FadeHideObjs(0, () => {
                _disableCameras.ForEach((Camera cam) => 
                {
                    cam.enabled = false;
                });
            });

            Cam.CameraManager cm = Components.Cam.CameraManager.FindInstance;
            cm.FreeLook(Cam.CameraPresetHelper.RoomAvatarCloseup((int)seat));

            if (avatars != null)
            {
                AvatarPlayer c = avatars.Avatars[(int)seat];
                c.LookAt(Camera.main.transform, lookAtCamDuration);
                c.anim.PlayGesture(AvatarGesture.Waiting);
            }

            // The seat rect lookup is bounds-checked, but the avatar lookup above indexes by seat
            // without a check.
            if ((int)seat >= 0 && (int)seat < _seatRects.Length)
            {
                RectTransform tes = _info.transform as RectTransform;
                RectTransform seatRect = _seatRects[(int)seat];
                tes.anchoredPosition3D = seatRect.anchoredPosition3D;
                tes.localRotation = seatRect.localRotation;
            }

            FadeInfo(true, infoModel,null);
        }

        public void Hide(float delay)
        {
            Hide(delay, null);
        }

        /// <summary>
        /// The state flag flips at once, but the camera reset and fade wait for the delay. A Show
        /// inside that window cancels the pending DoHide.
        /// </summary>
        public void Hide(float delay, System.Action callback)
        {
            // Hide is ignored unless a Show is active, so repeated mouse releases or OnDisable
            // calls do nothing.
            if (!_isShowing)
                return;

            _isShowing = false;

            // A coroutine can only start on an active, enabled behaviour; otherwise the reset runs
            // at once, ignoring the delay.
            if (isActiveAndEnabled)
                _cHide = StartCoroutine(GameBase.EngineImport.PureCoroutine.Delay(() => {
                    ResetLookAndHide();
                }, delay));
            else
                ResetLookAndHide();

            if (_cAvatarRndAnim != null)
            {
                StopCoroutine(_cAvatarRndAnim);
                _cAvatarRndAnim = null;
            }

            if (avatars != null)
            {
                avatars.Avatars.ForEach(c =>
                {
                    c.LookAt(null);
                    c.anim.PlayGesture(AvatarGesture.Idle);
                });
            }
        }

        private void ResetLookAndHide()
        {
            // Cleared first so the OnDisable triggered by DoHide's SetActive(false) does not run
            // this reset a second time.
            _cHide = null;
            Cam.CameraManager cm = Components.Cam.CameraManager.FindInstance;
            cm.ResetLook();

            DoHide();
        }

        private void DoHide() {
            _disableCameras.ForEach((Camera cam) => {
                cam.enabled = true;
            });

            FadeHideObjs(1, null);
            // The GameObject is deactivated only after the info panel's out animation completes.
            FadeInfo(false, null, () => {
                gameObject.SetActive(false);
            });
        }

        private void FadeInfo(bool show, Components.PlayerInfo.PlayerInfoViewModel model, System.Action afterCallback)
        {
            // Killing the previous tween stops its OnComplete from firing, so a quick show after a
            // hide does not deactivate the object or overwrite the panel model.
            if (_infoTween != null)
            {
                _infoTween.Kill();
                _infoTween = null;
            }

            System.Action execCallback = () => {
                if (afterCallback != null)
                    afterCallback();
            };

            UIAnimation.UIAnimationInOutPlaylist anim = _info.GetComponent<UIAnimation.UIAnimationInOutPlaylist>();
            if (anim != null)
            {
                if (show)
                {
                    // When showing, the panel gets its model before animating in. When hiding, the
                    // model passed (null from DoHide) is applied only after the out animation
                    // ends.
                    _info.UpdateModel(model);
                    _infoTween = anim.PlayIn().tween.OnComplete(() => {
                        execCallback();
                    });
                }
                else
                {
                    _infoTween = anim.PlayOut().tween.OnComplete(() => {
                        _info.UpdateModel(model);
                        execCallback();
                    });
                }
            }
            else
            {
                _info.UpdateModel(model);
                execCallback();
            }
        }

        private void KillHideObjTween()
        {
            if (_hideObjTween != null)
            {
                _hideObjTween.Kill();
                _hideObjTween = null;
            }
        }

        private void FadeHideObjs(float alpha, DG.Tweening.TweenCallback onComplete)
        {
            KillHideObjTween();

            // Each DOFade is joined at the start of the sequence, so all groups fade in parallel
            // over showAnimTime and OnComplete fires once, after they all finish.
            _hideObjTween = DG.Tweening.DOTween.Sequence();
            _hideObjects.ForEach((CanvasGroup obj) =>
            {
                _hideObjTween.Join(obj.DOFade(alpha, showAnimTime));
            });
            _hideObjTween.OnComplete(onComplete);
        }

        /// <summary>
        /// Inspector test entry points that show testModel at a fixed seat.
        /// </summary>
        [Cheers.ClickMe]
        void TestShowOnSeat0()
        {
            Show(testModel, GameBase.TSeatType.P0);
        }

        [Cheers.ClickMe]
        void TestShowOnSeat1()
        {
            Show(testModel, GameBase.TSeatType.P1);
        }

        [Cheers.ClickMe]
        void TestShowOnSeat2()
        {
            Show(testModel, GameBase.TSeatType.P2);
        }

        [Cheers.ClickMe]
        void TestShowOnSeat3()
        {
            Show(testModel, GameBase.TSeatType.P3);
        }
    }
}
