/*
 * Fades a target RectTransform in and out by tweening the alpha of its CanvasGroup, or of its
 * Graphic when it has no CanvasGroup, and can switch its GameObject on and off. Initialize
 * resolves the target and stores its starting alpha as the end value for fading in. FadeIn,
 * FadeOut and FadeInOut each build a DOTween sequence, join the subclass's In or Out tween to it,
 * and record it through ResetTween, which kills a still-playing earlier sequence on the same
 * target. Subclasses add their own motion through In, Out, OnFadeInStart and InitializeInternal.
 */
#region

using DG.Tweening;
using Components.Attributes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#endregion

namespace Components.Effects
{
    public class FadeInOutEffect : UIBehaviour
    {
        /// <summary>
        /// Pairs the last sequence issued with the target it was built for, so that ResetTween
        /// kills only tweens on the same target.
        /// </summary>
        private class TweenInfo
        {
            public RectTransform target;
            public Tween tween;
        }

        #region "Designer" configurable fields


        /// <summary>
        /// May be left empty; InitComponents then uses this object's own RectTransform.
        /// </summary>
        [AllowNone]
        public RectTransform target;

        public float fadeDuration = 0.5f;
        /// <summary>
        /// inAlpha is set on an inactive target just before it fades in; outAlpha is the value
        /// FadeOut ends at.
        /// </summary>
        public float inAlpha;
        public float outAlpha;
        public Ease fadeEase;
        public bool autoSetActive = true;

        /// <summary>
        /// These are read only by the out-parameter overloads; the fade tweens themselves always
        /// use fadeDuration.
        /// </summary>
        public virtual float InDuration
        {
            get { return this.fadeDuration; }
        }

        public virtual float OutDuration
        {
            get { return this.fadeDuration; }
        }

        #endregion

        #region protected utility fields

        protected CanvasGroup _canvasGrp;
        protected Graphic _graphic;

        protected bool _isWithCanvasGroup;
        /// <summary>
        /// The alpha the target had when it was initialized; FadeIn tweens to this value.
        /// </summary>
        protected float _endAlpha;
        /// <summary>
        /// The graphic's colour at initialization with its alpha replaced by inAlpha, applied to a
        /// Graphic target before it fades in.
        /// </summary>
        protected Color _graphicColorIn;

        /// <summary>
        /// Becomes true only once a valid target is found, so Initialize keeps retrying until the
        /// target has a CanvasGroup or a Graphic.
        /// </summary>
        private bool _isInitialized;
        private bool _hasValidTarget;

        private TweenInfo _tweenInfo;

        public bool showDebugInfo;

        #endregion

        #region protected utility properties

        protected string Name
        {
            get { return this.target == null ? this.name : this.target.name; }
        }

        #endregion


        #region Unity 自带的Awake方法重写

        /// <summary>
        /// Sealed, so subclasses add setup through InitializeInternal.
        /// </summary>
        protected sealed override void Awake()
        {
            this.Initialize(false);
        }

        #endregion

        /// <summary>
        /// Returns whether the target can be faded. With force set to true it reads the components
        /// again and recaptures the alpha, which also deactivates the target again when
        /// autoSetActive is on.
        /// </summary>
        public bool Initialize(bool force = false)
        {
            if (this._isInitialized && !force)
            {
                return this._hasValidTarget;
            }
            this.InitComponents();
            this.InitializeInternal();

            if (this._hasValidTarget)
            {
                this._isInitialized = true;
            }
            return this._isInitialized && this._hasValidTarget;
        }

        #region Initialization

        private void InitComponents()
        {
            this._hasValidTarget = false;
            if (this.target == null)
            {
                this.target = this.transform as RectTransform;
            }

            if (this.target == null)
            {
                // waiting for manually setup
                return;
            }
            this._canvasGrp = this.target.GetComponent<CanvasGroup>();
            this._graphic = this.target.GetComponent<Graphic>();

            // When both components are present the CanvasGroup wins; _isWithCanvasGroup decides
            // which alpha every fade tweens.
            this._hasValidTarget = this._canvasGrp != null || this._graphic != null;
            this._isWithCanvasGroup = this._canvasGrp != null;

            if (this._hasValidTarget)
            {
                this.InitAlpha();
                if (this.autoSetActive)
                {
                    // 首次设置为active false，仅在真正FadeIn的时候设置为true
                    this.target.gameObject.SetActive(false);
                }
            }
        }

        private void InitAlpha()
        {
            // Reads whatever alpha the target has at this moment, so a later Initialize(true)
            // captures the target's current alpha instead.
            this._endAlpha = this._isWithCanvasGroup ? this._canvasGrp.alpha : this._graphic.color.a;

            if (this._graphic != null)
            {
                this._graphicColorIn = this._graphic.color;
                this._graphicColorIn.a = this.inAlpha;
            }
        }

        protected virtual void InitializeInternal()
        {
        }

        #endregion

        #region Play animations

        /// <summary>
        /// FadeInStart runs once immediately, and throws if the target is invalid, and again from
        /// OnStart when the sequence begins playing, so the setup holds even when playback is
        /// delayed. After that, any earlier sequence is killed and the In tween and the alpha fade
        /// are joined.
        /// </summary>
        public Tween FadeIn()
        {
            if (showDebugInfo)
            {
                PrettyLog.Log("<color=yellow>fade in</color>: " + this.Name);
            }

            var tween = DOTween.Sequence();

            this.FadeInStart(tween);
            this.ResetTween(tween);

            tween.OnStart(() => { this.FadeInStart(tween); })
                .Join(
                    this.In());

            // Tweens from the current alpha to _endAlpha; if the target was inactive, FadeInStart
            // has just set it to inAlpha.
            if (this._isWithCanvasGroup)
            {
                tween.Join(this._canvasGrp.DOFade(this._endAlpha, this.fadeDuration).SetEase(this.fadeEase));
            }
            else
            {
                tween.Join(this._graphic.DOFade(this._endAlpha, this.fadeDuration).SetEase(this.fadeEase));
            }

            return tween;
        }

        public Tween FadeIn(out float duration)
        {
            duration = this.InDuration;
            return this.FadeIn();
        }

        /// <summary>
        /// Initializes first and throws when there is no valid target.
        /// </summary>
        public Tween FadeOut()
        {
            if (!this.Initialize())
            {
                throw new UnityException(string.Format("Target is not set for {0}", this.GetType()));
            }

            if (showDebugInfo)
            {
                PrettyLog.Log("<color=yellow>fade out requested</color>: " + this.Name);
            }

            // staring out IMMEDiATELY! even if I joins the Out() tween
            // if another tween were started after me and fades in this target, and I accidentally kill the tween that is fading in, causing
            // the whole thing to be not shown.
            // SO, start Out() at the moment I'm called
            var tween = DOTween.Sequence()
                .AppendCallback(() =>
                {
                    if (showDebugInfo)
                    {
                        PrettyLog.Log("<color=green>fade out starts</color>: " + this.Name);
                    }
                })
                .Join(Out());


            // Kills a still-playing earlier sequence on this target, such as a fade-in that has
            // not finished.
            this.ResetTween(tween);

            if (this._isWithCanvasGroup)
            {
                tween.Join(this._canvasGrp.DOFade(this.outAlpha, this.fadeDuration).SetEase(this.fadeEase));
            }
            else
            {
                tween.Join(this._graphic.DOFade(this.outAlpha, this.fadeDuration).SetEase(this.fadeEase));
            }

            // Appended after the joined tweens, so it runs once the longer of Out and the alpha
            // fade ends; it deactivates the target only if it is still active.
            tween.AppendCallback(() =>
            {
                if (this.autoSetActive && this.target != null && this.target.gameObject.activeSelf)
                {
                    this.target.gameObject.SetActive(false);
                }

                if (showDebugInfo)
                {
                    PrettyLog.Log("<color=red>fade out on kill</color>: {0}", this.Name);
                }
            });
            return tween;
        }

        public Tween FadeOut(out float duration)
        {
            duration = this.OutDuration;
            return this.FadeOut();
        }

        /// <summary>
        /// The inner FadeIn and FadeOut sequences are built right away and each records itself; the
        /// outer sequence is recorded last, so _tweenInfo ends up holding it.
        /// </summary>
        public Tween FadeInOut(float interval)
        {
            var tween = DOTween.Sequence();
            tween.OnStart(() => { FadeInStart(tween); })
                .Append(this.FadeIn())
                .AppendInterval(interval)
                .Append(this.FadeOut());
            this.ResetTween(tween);
            return tween;
        }

        public Tween FadeInOut(float interval, out float duration)
        {
            // For example, an in duration of 0.5, an out duration of 0.5 and an interval of 2 give
            // 3 seconds.
            duration = this.InDuration + this.OutDuration + interval;
            return this.FadeInOut(interval);
        }

        #endregion

        /// <summary>
        /// Kills the sequence and throws when the target is invalid. An inactive target first gets
        /// inAlpha, so it does not appear at its old alpha when activated. An active target keeps
        /// its current alpha, so a fade-in that interrupts a fade-out continues from there.
        /// </summary>
        private void FadeInStart(Tween tween)
        {
            if (!this.Initialize())
            {
                tween?.Kill();
                throw new UnityException(string.Format("Target is not set for {0}", this.GetType()));
            }

            if (showDebugInfo)
            {
                PrettyLog.Log("<color=lime>fade in start</color>: " + this.Name);
            }

            if (!this.target.gameObject.activeSelf)
            {
                if (this._isWithCanvasGroup)
                {
                    this._canvasGrp.alpha = this.inAlpha;
                }
                else
                {
                    this._graphic.color = this._graphicColorIn;
                }

                if (this.autoSetActive)
                {
                    this.target.gameObject.SetActive(true);
                }
            }

            this.OnFadeInStart();
        }


        protected virtual void OnFadeInStart()
        {
        }


        /// <summary>
        /// Subclasses return an extra tween that is joined to the fade; the base class supplies
        /// none.
        /// </summary>
        protected virtual Tween In()
        {
            return null;
        }

        protected virtual Tween Out()
        {
            return null;
        }

        /// <summary>
        /// Logs a line about this effect's target; callers check showDebugInfo first.
        /// </summary>
        protected void PrintDebugInfo(string info)
        {
            PrettyLog.Log(info + ": " + this.Name);
        }

        /// <summary>
        /// The first call only records the sequence. Later calls kill the recorded sequence when it
        /// has the same target, is not the new sequence and is still playing. Kill(false) does not
        /// complete it, so its remaining callbacks, such as FadeOut's deactivation, never run.
        /// </summary>
        private void ResetTween(Tween tween)
        {
            if (this._tweenInfo == null)
            {
                this._tweenInfo = new TweenInfo()
                {
                    target = this.target,
                    tween = tween
                };
                return;
            }

            // kill previously issued tweens
            if (this.target == this._tweenInfo.target && this._tweenInfo.tween != null && this._tweenInfo.tween != tween &&
                this._tweenInfo.tween.IsPlaying())
            {
                this._tweenInfo.tween.Kill(false);
            }

            this._tweenInfo = new TweenInfo()
            {
                target = this.target,
                tween = tween
            };
        }
    }
}
