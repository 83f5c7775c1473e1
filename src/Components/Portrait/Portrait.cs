/*
 * Shows a 3D render of one seated player's avatar and fades it in and out through the animator's
 * IsShown flag. Show activates the object and runs ShowCo. ShowCo fades out first if the avatar
 * set or seat changed, points the display at the chosen interest point, fades in, and then arms an
 * optional auto-hide timer. Hide, which the timer also calls, runs HideCo: it clears the seat,
 * fades out and drops the display target. _fadeCor holds whichever of these coroutines is running,
 * so the next Show or Hide stops it first.
 */
using Cheers;
using Common;
using UnityEngine;
using System;
using System.Collections;
using Components.UI;
using Components.Avatar;
using GameBase.EngineImport;

namespace Components.Portrait
{
    public class Portrait : MonoBehaviour
    {
        public Components.UI.UI3DRenderer display;

        [SerializeField]
        private Animator animator;

        public Avatar.AvatarPoi.Interest followPoi = Avatar.AvatarPoi.Interest.BodyRoot;
        public float fadeTime = 0.3f;

        RoomPlayerAvatar _avatars;
        GameBase.TSeatType _seat = GameBase.TSeatType.Invalid;

        Coroutine _fadeCor;
        Coroutine _waitHideCor;

        bool _isShown;

        private void PlayFadeAnim(bool isIn, Action next)
        {
            StartCoroutine(PlayFadeAnimCo(isIn, next));
        }

        /// <summary>
        /// Both fade directions wait fadeTime seconds after flipping the flag, then call next.
        /// </summary>
        IEnumerator PlayFadeAnimCo(bool IsIn, Action next)
        {
            animator.SetBool("IsShown", IsIn);
            yield return new WaitForSeconds(fadeTime);
            next?.Invoke();
        }

        private void StopFadingAnim()
        {
            if (_fadeCor == null) return;
            StopCoroutine(_fadeCor);
            _fadeCor = null;
        }

        /// <summary>
        /// A duration of zero or less arms no timer, so the portrait stays until Hide is called.
        /// </summary>
        private void BeginWaitToHide(float duration)
        {
            if(duration <= 0)
                return;

            _waitHideCor = StartCoroutine(PureCoroutine.Delay(() => {
                Hide();
            }, duration));
        }

        private void StopWaitToHide()
        {
            if(_waitHideCor != null)
                StopCoroutine(_waitHideCor);
            _waitHideCor = null;
        }

        public void Show(RoomPlayerAvatar avatars, GameBase.TSeatType seat, float duration, Action onShown)
        {
            gameObject.SetActive(true);
            StopFadingAnim();
            _fadeCor = StartCoroutine(ShowCo(avatars, seat, duration, onShown));
        }

        IEnumerator ShowCo(RoomPlayerAvatar avatars, GameBase.TSeatType seat, float duration, Action onShown)
        {
            // A different avatar set or seat fades the current portrait out before the display is
            // retargeted.
            if (avatars != _avatars || seat != _seat)
            {
                yield return HideCo();
            }
            
            StopWaitToHide();

            // When the same target is already showing, only the auto-hide timer is restarted and
            // no second fade plays.
            if (!_isShown)
            {
                _avatars = avatars;
                _seat = seat;
                if(avatars != null)
                {
                    var player = avatars.Avatars[(int)seat];
                    if(player != null && player.isValid)
                    {
                        display.runtimeTargetObj = player.poi[followPoi];
                    }
                }
                yield return PlayFadeAnimCo(true, null);
            }

            _isShown = true;
            
            // Each Show restarts the countdown. With duration 2, a second Show 1.5 s after the
            // first keeps the portrait up until 3.5 s.
            BeginWaitToHide(duration);

            onShown?.Invoke();
        }

        [ClickMe]
        public void Hide()
        {
            StopFadingAnim();

            if (_isShown || _seat >= 0)
            {
                _fadeCor = StartCoroutine(HideCo());
            }
        }

        IEnumerator HideCo()
        {
            StopWaitToHide();

            _isShown = false;

            if (_seat >= 0)
            {
                // The seat is cleared before fading, so a Show that interrupts this fade sees a
                // changed seat and a hidden state, and fades back in.
                _seat = GameBase.TSeatType.Invalid;

                yield return PlayFadeAnimCo(false, null);
                display.runtimeTargetObj = null;
            }
        }

        #region 测试

        [SerializeField]
        float _testDuration = 2;

        [Components.Attributes.AllowNone]
        [UnityEngine.Header("测试用")]
        [SerializeField]
        RoomPlayerAvatar _testAvatars;

        [SerializeField]
        int _testSeat;

        [ClickMe]
        void TestShow() {
            Show(_testAvatars, (GameBase.TSeatType)_testSeat, _testDuration, null);
        }

        #endregion
    }
}
