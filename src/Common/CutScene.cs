/*
 * Full-screen transition overlay, shown through PopupConfig and kept across scene loads. Show
 * starts a coroutine that waits for any running fade, tweens the canvas group alpha to 1, then
 * invokes the caller's callback and starts a timeout countdown. Update counts that timeout down in
 * unscaled time and calls Hide when it runs out. Hide fades alpha to 0, hides the room-entry
 * effect and hands the popup back to PopupConfig. The isTweening flag makes fade-ins and fade-outs
 * wait for each other, so only one tween runs at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using DG.Tweening;
using GameBase;
using UnityEngine;
using UnityEngine.UI;

namespace Common
{
    /// <summary>
    /// 过场。
    /// </summary>
    public class CutScene : MonoBehaviour
    {
        #region Singleton
        /// <summary>
        /// Set by every Show call and read by the static Hide, which does nothing while it is null.
        /// </summary>
        static CutScene instance;
        #endregion

        /// <summary>
        /// 渐入渐出时间
        /// </summary>
        public float fadeDuration = 0.5f;

        /// <summary>
        /// 超时时间。过场界面显示超过该时间后自动隐藏
        /// </summary>
        public float timeOut = 10;

        [SerializeField] CanvasGroup canvasGroup;
        /// <summary>
        /// 显示版本号的文本框
        /// </summary>
        public Text textVersion;
        /// <summary>
        /// 房间进入动效
        /// </summary>
        public RoomEnterEffect roomEnterEffect;

        float[] originalAlphas;
        bool isTweening = false;
        /// <summary>
        /// Seconds left before auto-hide; it is only decremented while isCountingDown is true.
        /// </summary>
        float countDown = 0;
        bool isCountingDown = false;

        float nextCountDownUpdateTime = 0;

        #region Initialization
        void Awake()
        {
            // 防止切换场景后自动销毁
            DontDestroyOnLoad(this.gameObject);
            // 初始化参数
            textVersion.text = string.Format("版本号：{0}", Configs.AppVersion);
            // Starting fully transparent means the first FadeIn actually animates instead of
            // taking the already-visible shortcut.
            canvasGroup.alpha = 0;
            isTweening = false;
            roomEnterEffect.gameObject.SetActive(false);
        }
        #endregion

        #region Show/Hide behavior.
        IEnumerator FadeIn(Action afterFadeIn)
        {
            // 如果渐入动效全部完成，直接回调afterFadeIn
            if (canvasGroup.alpha > 0.9f)
            {
                afterFadeIn?.Invoke();
                yield break;
            }
            // 等待上一次动画结束
            while (isTweening)
            {
                yield return null;
            }
            // 统一动画
            isTweening = true;
            Sequence sequence = DOTween.Sequence();
            sequence.Join(canvasGroup.DOFade(1, fadeDuration));
            sequence.OnComplete(() =>
            {
                // The timeout starts only after the fade-in completes, so with timeOut 10 the
                // overlay hides about 10 unscaled seconds after it became fully visible.
                countDown = timeOut;
                isCountingDown = true;
                nextCountDownUpdateTime = Time.time + 1f;
                afterFadeIn?.Invoke();
                isTweening = false;
            });

        }

        IEnumerator FadeOut()
        {
            // Stopping the countdown first keeps Update from calling Hide again while this
            // fade-out waits or runs.
            isCountingDown = false;
            // 等待上一次动画结束
            while (isTweening)
            {
                yield return null;
            }
            // 统一动画
            isTweening = true;
            Sequence sequence = DOTween.Sequence();
            sequence.Join(canvasGroup.DOFade(0, fadeDuration));
            sequence.OnComplete(() =>
            {
                roomEnterEffect.gameObject.SetActive(false);
                PopupConfig.Instance.Hide<CutScene>();
                isTweening = false;
            });
        }

        /// <summary>
        /// 唤起过场界面，并传入过场动画结束后的回调函数
        /// </summary>
        /// <param name="afterFadeIn">过场动画结束后的回调函数</param>
        public static CutScene Show(Action afterFadeIn)
        {
            instance = PopupConfig.Instance.Show<CutScene>();
            instance.StartCoroutine(instance.FadeIn(afterFadeIn));
            return instance;
        }

        /// <summary>
        /// 唤起过场界面，并传入过场动画结束后的回调函数，并设置超时时间
        /// </summary>
        /// <param name="afterFadeIn">过场动画结束后的回调函数</param>
        /// <param name="timeoutSec">超时时间</param>
        public static CutScene Show(Action afterFadeIn, float timeoutSec)
        {
            instance = PopupConfig.Instance.Show<CutScene>();
            // Overwrites timeOut on the instance; FadeIn's completion then copies it into
            // countDown.
            instance.timeOut = timeoutSec;
            instance.StartCoroutine(instance.FadeIn(afterFadeIn));
            return instance;
        }

        /// <summary>
        /// 立刻显示CutScene
        /// </summary>
        /// <param name="hasTimeOut">是否超时后自动隐藏</param>
        public static void ShowImmediate(bool hasTimeOut = true)
        {
            instance = PopupConfig.Instance.Show<CutScene>();
            // Skips the tween and the isTweening flag; with hasTimeOut false the overlay stays
            // until Hide is called.
            instance.canvasGroup.alpha = 1;
            // The instant path restarts countDown from the full timeout.
            instance.countDown = instance.timeOut;
            instance.isCountingDown = hasTimeOut;
        }

        /// <summary>
        /// 进行进入房间操作
        /// </summary>
        /// <param name="roomType">房间类型</param>
        /// <param name="roomName">房间名：如6倍场</param>
        /// <param name="roomTag">倍数：如6倍</param>
        /// <param name="roomBet">底注</param>
        public void SetEnterRoom(RoomType roomType, string roomName, string roomTag, int roomBet)
        {
            roomEnterEffect.gameObject.SetActive(true);
            roomEnterEffect.Init(roomType, roomName, roomTag, roomBet);
        }

        /// <summary>
        /// 进行隐藏界面操作
        /// </summary>
        public static void Hide()
        {
            // Calling Hide before any Show, or while the overlay's GameObject is inactive, does
            // nothing.
            if (instance == null || !instance.gameObject.activeSelf)
            {
                return;
            }
            instance.StartCoroutine(instance.FadeOut());
        }
        #endregion

        void Update()
        {
            if (!isCountingDown) return;
            // Unscaled time keeps the timeout running even when Time.timeScale is 0.
            countDown -= Time.unscaledDeltaTime;
            if (Time.time >= nextCountDownUpdateTime)
            {
                nextCountDownUpdateTime += 1f;
            }
            if (countDown < 0)
            {
                isCountingDown = false;
                Hide();
            }
        }
    }
}
