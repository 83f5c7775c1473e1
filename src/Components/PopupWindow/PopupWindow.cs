/*
 * Base popup that animates a window in and out. A blurred cover fades, the view scales between 0
 * and 1 with DOTween, and an optional mask image fades, all over fadeDuration. Awake finds or
 * builds the cover, view, title text and close button. Show activates the object and runs the
 * in-animation; Hide runs the out-animation and then deactivates. Subclasses hook OnWillShow,
 * OnShown, OnHidden and OnCloseClick, and recolor through ColorSet, which derives every tint from
 * one base color.
 */
using Components.Effects;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Components.PopupWindow
{
    public class PopupWindow : MonoBehaviour
    {
        public float fadeDuration = 0.5f;

        WindowColors _colorSet;
        /// <summary>
        /// The setter recolors only when the base color differs, because equality compares
        /// BaseColor alone.
        /// </summary>
        protected WindowColors ColorSet
        {
            get
            {
                return _colorSet;
            }
            set
            {
                if (_colorSet == value)
                {
                    return;
                }
                _colorSet = value;
                OnColorSetChanged();
            }
        }

        [SerializeField]
        [Tooltip("如果不设置会自动取 view 节点")]
        protected Transform _view;

        /// <summary>
        /// Stays null when ignoreCover is set, and CoShow and CoHide then skip the cover fade.
        /// </summary>
        protected BlurBackground _bg;

        [SerializeField]
        [Tooltip("如果不设置会自动取 view/titleBar/title 节点")]
        protected Text _titleText;
        public string Title
        {
            get
            {
                if (_titleText == null)
                {
                    return string.Empty;
                }
                return _titleText.text;
            }
            set
            {
                if (_titleText == null)
                {
                    return;
                }
                _titleText.text = value;
            }
        }

        protected Button _closeButton;

        [SerializeField]
        private bool ignoreCover;

        [SerializeField]
        private Image bgMask;

        /// <summary>
        /// Must run before Show: it builds the cover and zeroes the view scale that the show
        /// animation grows from.
        /// </summary>
        protected virtual void Awake()
        {
            var coverTransform = transform.Find("cover") as RectTransform;
            if (!ignoreCover)
            {
                if (coverTransform == null)
                {
                    // Creates a full-stretch cover: anchors from 0 to 1 with a zero size delta
                    // fill the parent, and sibling index 0 draws it behind the other children.
                    var coverGo = new GameObject("cover", typeof(RectTransform), typeof(BlurBackground));
                    coverTransform = coverGo.transform as RectTransform;
                    coverTransform.SetParent(this.transform, false);
                    coverTransform.SetSiblingIndex(0);

                    coverTransform.anchorMin = Vector2.zero;
                    coverTransform.anchorMax = Vector2.one;
                    coverTransform.pivot = Vector2.one * 0.5f;
                    coverTransform.sizeDelta = Vector2.zero;
                }
                // An existing cover child that lacks a BlurBackground gets one added.
                _bg = coverTransform.GetComponent<BlurBackground>();
                if (_bg == null)
                {
                    _bg = coverTransform.gameObject.AddComponent<BlurBackground>();
                }
            }

            if (_view == null)
            {
                // A window with neither an assigned view nor a "view" child fails on the next
                // line, which sets the scale.
                _view = transform.Find("view");
            }
            // Starts hidden at zero scale, so the first show scales the view up to 1.
            _view.localScale = Vector3.zero;

            var titleBarTrans = _view.Find("titleBar");
            if (titleBarTrans != null)
            {
                if (_titleText == null)
                {
                    var titleTrans = titleBarTrans.Find("title");
                    if (titleTrans != null)
                    {
                        _titleText = titleTrans.GetComponent<Text>();
                    }
                }

                var closeButtonTrans = titleBarTrans.Find("close");
                if (closeButtonTrans != null)
                {
                    _closeButton = closeButtonTrans.GetComponent<Button>();
                    // The default close behavior is wired only when no listeners are set in the
                    // inspector, so inspector wiring replaces it rather than adding to it.
                    if (_closeButton.onClick.GetPersistentEventCount() == 0)
                    {
                        _closeButton.onClick.AddListener(() =>
                        {
                            OnCloseClick();
                            Hide();
                        });
                    }
                }
            }
        }

        protected virtual void OnColorSetChanged()
        {
            var viewImage = _view.GetComponent<Image>();
            if (viewImage != null)
            {
                viewImage.color = ColorSet.BodyColor;
            }
            if (_closeButton != null)
            {
                // ColorBlock is a struct, so the copy is edited and then assigned back for the
                // change to take effect.
                var closeButtonColorBlock = _closeButton.colors;
                closeButtonColorBlock.highlightedColor = ColorSet.ButtonHighlightColor;
                closeButtonColorBlock.pressedColor = ColorSet.ButtonPressedColor;
                closeButtonColorBlock.disabledColor = ColorSet.ButtonDisableColor;
                _closeButton.colors = closeButtonColorBlock;
            }
        }

        protected void Show(System.Action afterShowCallback = null)
        {
            // The object is activated first because Unity cannot start a coroutine on an inactive
            // object.
            gameObject.SetActive(true);
            StartCoroutine(CoShow(afterShowCallback));
        }

        protected void Show(string title, System.Action afterShowCallback = null)
        {
            if (_titleText != null)
            {
                _titleText.text = title;
            }
            Show(afterShowCallback);
        }

        /// <summary>
        /// The object stays active during the out-animation. Afterwards it is deactivated, then
        /// afterHideCallback runs, then OnHidden.
        /// </summary>
        public void Hide(System.Action afterHideCallback = null)
        {
            StartCoroutine(CoHide(() =>
            {
                gameObject.SetActive(false);
                if (afterHideCallback != null)
                {
                    afterHideCallback();
                }
                OnHidden();
            }));
        }

        protected virtual void OnCloseClick()
        {
        }

        protected virtual void OnHidden()
        {
        }

        protected virtual void OnShown()
        {
        }

        protected virtual void OnWillShow()
        {
        }

        IEnumerator CoShow(System.Action onComplete)
        {
            OnWillShow();
            // Counts the running animations, and each completion decrements the count. For
            // example, with cover, view and mask present it starts at 3, and the loop ends when
            // all three have finished.
            int counter = 0;
            if (_bg != null)
            {
                counter++;
                StartCoroutine(_bg.FadeIn(fadeDuration, () =>
                {
                    counter--;
                }));
            }
            if (_view != null)
            {
                counter++;
                _view.DOScale(1.0f, fadeDuration).OnComplete(() =>
                {
                    counter--;
                });
            }
            if(bgMask != null)
            {
                counter += 1;
                // Fades the mask image to a fixed alpha; the hide path fades it back to 0.
                bgMask.DOFade(0.753f, fadeDuration).OnComplete(() =>
                {
                    counter--;
                });
            }

            // Polls once per frame. If no animation was started, the loop is skipped and
            // completion runs at once.
            while(counter > 0)
            {
                yield return null;
            }
            // The caller's callback runs before the OnShown hook.
            if (onComplete != null)
            {
                onComplete();
            }
            OnShown();
        }

        /// <summary>
        /// Mirrors CoShow: it fades the cover out, scales the view to 0 and fades the mask to
        /// transparent, then calls onComplete once all of them have finished.
        /// </summary>
        IEnumerator CoHide(System.Action onComplete)
        {
            int counter = 0;
            if (_bg != null)
            {
                counter++;
                StartCoroutine(_bg.FadeOut(fadeDuration, () =>
                {
                    counter--;
                }));
            }
            if (_view != null)
            {
                counter++;
                _view.DOScale(0f, fadeDuration).OnComplete(() =>
                {
                    counter--;
                });
            }
            if (bgMask != null)
            {
                counter += 1;
                bgMask.DOFade(0.0f, fadeDuration).OnComplete(() =>
                {
                    counter--;
                });
            }

            while (counter > 0)
            {
                yield return null;
            }
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    /// <summary>
    /// Derives window tints from one base color by keeping its hue and replacing saturation, value
    /// and alpha with fixed values for each role. For pure red (1,0,0), BodyColor keeps hue 0 and
    /// sets saturation 0.4 and value 0.7, giving RGB (0.7, 0.42, 0.42) with alpha 0.75.
    /// </summary>
    [System.Serializable]
    public struct WindowColors
    {
        /// <summary>
        /// 游戏的原色
        /// </summary>
        public Color BaseColor;

        /// <summary>
        /// 窗口主体部分色
        /// </summary>
        public Color BodyColor
        {
            get
            {
                return GetColor(BaseColor, newS: 0.4f, newV: 0.7f, newAlpha: 0.75f);
            }
        }

        /// <summary>
        /// 输入区域背景色
        /// </summary>
        public Color InputBgColor
        {
            get
            {
                return GetColor(BaseColor, newS: 0.55f, newV: 0.35f, newAlpha: 1f);
            }
        }

        /// <summary>
        /// 文字色
        /// </summary>
        public Color TextColor
        {
            get
            {
                return GetColor(BaseColor, newS: 0.65f, newV: 1f, newAlpha: 1f);
            }
        }

        /// <summary>
        /// 按钮高亮色
        /// </summary>
        public Color ButtonHighlightColor
        {
            get
            {
                return GetColor(BaseColor, newS: 0.38f, newV: 0.96f, newAlpha: 1f);
            }
        }

        /// <summary>
        /// 按钮按下色
        /// </summary>
        public Color ButtonPressedColor
        {
            get
            {
                return GetColor(BaseColor, newS: 0.64f, newV: 0.78f, newAlpha: 1f);
            }
        }

        /// <summary>
        /// 按钮禁用色
        /// </summary>
        public Color ButtonDisableColor
        {
            get
            {
                return GetColor(BaseColor, newS: 0.25f, newV: 0.72f, newAlpha: 0.5f);
            }
        }

        public WindowColors(Color baseColor)
        {
            BaseColor = baseColor;
        }

        /// <summary>
        /// Converts to HSV, replaces components from the arguments, and converts back. A negative
        /// hue, saturation or alpha argument, such as the -1 defaults, keeps the original
        /// component.
        /// </summary>
        Color GetColor(Color rawColor, float newH = -1, float newS = -1, float newV = -1, float newAlpha = -1)
        {
            float oldH, oldS, oldV;
            var oldAlpha = rawColor.a;
            Color.RGBToHSV(rawColor, out oldH, out oldS, out oldV);

            if (newH >= 0)
            {
                oldH = newH;
            }
            if (newS >= 0)
            {
                oldS = newS;
            }
            if (newS >= 0)
            {
                oldV = newV;
            }
            if (newAlpha >= 0)
            {
                oldAlpha = newAlpha;
            }
            var color = Color.HSVToRGB(oldH, oldS, oldV);
            color.a = oldAlpha;
            return color;
        }

        /// <summary>
        /// Equality and the hash use only BaseColor, since every other color is derived from it.
        /// </summary>
        public static bool operator ==(WindowColors a, WindowColors b)
        {
            return a.BaseColor == b.BaseColor;
        }

        public static bool operator !=(WindowColors a, WindowColors b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if(!(obj is WindowColors))
            {
                return false;
            }
            return this == (WindowColors)obj;
        }

        public override int GetHashCode()
        {
            return BaseColor.GetHashCode();
        }
    }
}
