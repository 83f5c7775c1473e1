/*
 * Pops a UI Graphic in by scaling and fading it, holds it, then flies it to another RectTransform
 * while it shrinks and fades. Initialize records the target's rest position once, and OnPlayStart
 * resets alpha, position and scale before every run, so replays start from the same state. Play
 * builds one DOTween sequence from these phases. When autoSetActive is set, the target is hidden
 * before and after playback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Effects
{
    public class PopAndFlyEffect : MonoBehaviour
    {
        [SerializeField] private Graphic target;
        public Graphic Target => target;
        public RectTransform flyTo;

        [Header("弹出动画设置")]
        [Tooltip("跳出动画时间")]
        [SerializeField]
        private float popDuration = 0.2f;

        [Tooltip("弹出前的比例")]
        [SerializeField]
        private Vector3 popStartScale = Vector3.zero;

        [Tooltip("弹出的比例")]
        [SerializeField]
        private Vector3 popToScale = Vector3.one;

        [Tooltip("弹出前的透明度")]
        [SerializeField]
        private float popStartAlpha;

        [Tooltip("弹出后的透明度")]
        [SerializeField]
        private float popEndAlpha = 1f;

        [Tooltip("弹出动画缓动类型")]
        [SerializeField]
        private Ease popEase;

        [Header("飞行动画设置")]
        [Tooltip("停留展示时间")]
        [SerializeField]
        private float holdDuration = 0.3f;

        [Tooltip("飞行时间")]
        [SerializeField]
        private float flyDuration = 0.5f;

        [Tooltip("飞行结束时的比例")]
        [SerializeField]
        private Vector3 flyEndScale = Vector3.one * 0.3f;

        [Tooltip("飞行结束时的透明度")]
        [SerializeField]
        private float flyEndAlpha;

        [Tooltip("飞行动画缓动类型")]
        [SerializeField]
        private Ease flyEase;
        /// <summary>
        /// Cached target.rectTransform; set only by Initialize, which must run before Play builds
        /// tweens on it.
        /// </summary>
        private RectTransform _flyRect;
        [Header("自动开启和关闭target节点")]
        [SerializeField]
        private bool autoSetActive = true;
        /// <summary>
        /// The target's anchored position when first initialized; every run starts the pop from
        /// here.
        /// </summary>
        private Vector2 _flyStartPos;
        private bool _isInitialized;

        /// <summary>
        /// Sum of the three phases, e.g. 0.2 + 0.3 + 0.5 = 1.0 s with the defaults.
        /// </summary>
        public float TotalDuration => popDuration + holdDuration + flyDuration;

        private void Awake()
        {
            Initialize();
        }

        private void Initialize()
        {
            // Guards against recording a moved position as the start when Initialize is reached
            // again from OnPlayStart.
            if (_isInitialized)
                return;
            _flyRect = target.rectTransform;
            _flyStartPos = _flyRect.anchoredPosition;
            _isInitialized = true;
            if (autoSetActive)
                target.gameObject.SetActive(false);
        }

        public Tween Play(TweenCallback onStart, TweenCallback onComplete = null)
        {
            // On an inactive object Awake may not have run yet. When the target is this object,
            // OnPlayStart initializes and activates it; otherwise activating this object triggers
            // Awake.
            if (!gameObject.gameObject.activeSelf)
            {
                if (target.gameObject == gameObject)
                {
                    OnPlayStart();    
                }
                else
                {
                    gameObject.SetActive(true);
                }
            }
            // The sequence runs pop (scale and fade joined), then the hold interval, then fly
            // (move, scale and fade joined).
            return DOTween.Sequence().OnStart(() =>
            {
                OnPlayStart();
                onStart?.Invoke();
            }).AppendCallback(() =>
            {
                PrintDebugInfo("<begin> scale & fade");
            }).Append(_flyRect.DOScale(popToScale, popDuration).SetEase(popEase))
                .Join(target.DOFade(popEndAlpha, popDuration)).AppendCallback(() =>
            {
                PrintDebugInfo("<end> scale & fade");
            }).AppendCallback(() =>
            {
                PrintDebugInfo("<begin> hold");
            }).AppendInterval(holdDuration).AppendCallback(() =>
            {
                PrintDebugInfo("<end> hold");
            }).AppendCallback(() =>
            {
                PrintDebugInfo("<begin> fly");
            }).Append(_flyRect.DOAnchorPos(UIUtility.CalcAnchoredPosOfRectTransform(flyTo, target.rectTransform), flyDuration)
                    .SetEase(flyEase)).Join(_flyRect.DOScale(flyEndScale, flyDuration))
                .Join(target.DOFade(flyEndAlpha, flyDuration)).AppendCallback(() =>
                {
                    PrintDebugInfo("<end> fly");
                })
                .OnComplete(() =>
                {
                    // The target is hidden only on normal completion; a killed sequence leaves it
                    // visible.
                    if (autoSetActive)
                        target.gameObject.SetActive(false);
                    onComplete?.Invoke();
                });
        }

        private void OnPlayStart()
        {
            Initialize();
            var color = target.color;
            // Only alpha is reset; the target's RGB is kept.
            target.color = new Color(color.r, color.g, color.b, popStartAlpha);
            _flyRect.anchoredPosition = _flyStartPos;
            _flyRect.localScale = popStartScale;
            if (autoSetActive)
                target.gameObject.SetActive(true);
        }

        private void PrintDebugInfo(string msg)
        {
        }
    }
}
