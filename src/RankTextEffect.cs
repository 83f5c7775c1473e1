/*
 * Shows a rank-like value as text, styles it from the first matching Config, and plays show, swap
 * and end animations. Awake picks one of three modes. In text-driven mode, a notifying Text on
 * this object calls SetText whenever its text changes. In in-place mode, textPrefab itself is
 * rewritten. In replace mode, each value spawns a fresh copy of textPrefab while the previous copy
 * plays out and is destroyed. SetText first makes the effect visible and defers itself until the
 * show animation ends. Hide reverses this.
 */
using System;
using System.Linq;
using Components.Attributes;
using Components.UI;
using Components.UIAnimation;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ViewComponents.Data;

[ExecuteInEditMode]
public class RankTextEffect : MonoBehaviour
{
    /// <summary>
    /// 动画配置
    /// </summary>
    [Serializable]
    public class Config
    {
        /// <summary>
        /// 数值范围，左右闭区间
        /// </summary>
        [Tooltip("数值范围，左右闭区间")]
        public IntRange valueRange;

        /// <summary>
        /// 文本范围
        /// </summary>
        [Tooltip("文本范围")]
        public string[] strRange;

        /// <summary>
        /// 颜色梯度
        /// </summary>
        [Tooltip("颜色梯度")]
        public Color[] colors;

        /// <summary>
        /// 字体大小
        /// </summary>
        [Tooltip("字体大小")]
        public int fontSize = 36;

        /// <summary>
        /// 是否在范围之内
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool IsInRange(string str)
        {
            // Numeric strings are checked only against the inclusive valueRange: with 1..10, both
            // 1 and 10 match but 11 does not. Other strings must equal an entry of strRange.
            if (int.TryParse(str, out var value))
            {
                return value >= valueRange.Min && value <= valueRange.Max;
            }

            return strRange.Contains(str);
        }
    }

    [SerializeField]
    [Tooltip("是否由文本驱动？")]
    private bool drivedByText;

    [SerializeField] private Text textPrefab;

    [AllowNone]
    [SerializeField]
    private UIAnimationInOutPlaylist showAnims;

    [SerializeField]
    private UIAnimationPlaylist[] endAnims;

    [SerializeField]
    private Config[] configs;

    private Text currentText;

    private bool isVisible = false;

    private bool isReplaceMode = false;
    private void Awake()
    {
        // 由文案驱动，必须绑定文案
        if (drivedByText)
        {
            currentText = GetComponent<TextWithNotification>();
            if (currentText == null)
            {
                // Without a TextWithNotification the component falls back to one of the non-driven
                // modes.
                drivedByText = false;
            }
            else
            {
                (currentText as TextWithNotification).textChanged.AsObservable().Subscribe(SetText);
            }
        }

        // Replace mode applies when the component is not text-driven and is not on the prefab's
        // own object.
        isReplaceMode = !drivedByText && this.gameObject != textPrefab.gameObject;
        if (currentText == null && !isReplaceMode)
        {
            currentText = textPrefab;
        }

        if (!drivedByText)
        {
            // The source text stays hidden until a value is shown. In-place mode reactivates it in
            // NewTextPlayIn, while replace mode shows only the copies.
            textPrefab.gameObject.SetActive(false);
        }
    }

    public Tween Show()
    {
        // Returns null when already visible or when there are no show animations; SetText then
        // continues at once.
        if (isVisible)
        {
            return null;
        }

        isVisible = true;
        if (showAnims != null)
        {
            return showAnims.PlayIn().tween;
        }

        return null;
    }

    public void Hide()
    {
        if (!isVisible)
        {
            return;
        }

        if (showAnims != null)
        {
            // isVisible is cleared only when the play-out completes, through DestroyCurrent.
            showAnims.PlayOut().tween.OnComplete(DestroyCurrent);
        }
        else
        {
            DestroyCurrent();
        }
    }

    public void SetValue(int value)
    {
        SetText(value.ToString());
    }

    public void SetText(string str)
    {
        if (!isVisible)
        {
            // Show sets isVisible, so the re-entry below takes the visible branch instead of
            // calling Show again.
            var showTween = Show();
            if (showTween != null)
            {
                showTween.OnComplete(() =>
                {
                    SetText(str);
                });
            }
            else
            {
                SetText(str);
            }

            return;
        }

        if (!isReplaceMode)
        {
            var text = currentText;
            // In text-driven mode the text already holds the new value, so only styling and
            // animations are applied.
            if (!drivedByText)
            {
                text.text = str;
            }

            //直接赋值修改
            UpdateTextConfig(text, str);
            NewTextPlayIn(text);
        }
        else
        {
            var text = InstantiateText();
            text.text = str;
            UpdateTextConfig(text, str);
            // The old copy is sent out before the new one is played in, because NewTextPlayIn
            // overwrites currentText.
            OldTextPlayOut();
            NewTextPlayIn(text);
        }
    }

    private Text InstantiateText()
    {
        // The copy is placed next to the prefab, under the same parent and at the same anchored
        // position.
        var newText = Instantiate(textPrefab, textPrefab.transform.parent);
        newText.gameObject.SetActive(true);
        newText.rectTransform.anchoredPosition = textPrefab.rectTransform.anchoredPosition;
        return newText;
    }
    
    private void UpdateTextConfig(Text text,string str)
    {
        // With no configs, the text keeps its current size and colours.
        if (configs.Length == 0)
        {
            return;
        }

        var config = Array.Find(configs, v => v.IsInRange(str));
        if (config == null)
        {
            // The last config is the fallback: with ranges 1..3 and 4..10, the value 15 gets the
            // 4..10 style.
            config = configs.Last();
        }

        text.fontSize = config.fontSize;
        // Colours are applied only when the text has a component implementing ITextGradientColor.
        text.GetComponent<ITextGradientColor>()?.SetColors(config.colors);
    }

    private void OldTextPlayOut()
    {
        if (currentText == null)
        {
            return;
        }

        var oldText = currentText;
        if (oldText.GetComponent<UIAnimationInOutPlaylist>() == null)
        {
            // Without an out animation the old copy is removed immediately; otherwise it is
            // destroyed when its play-out ends.
            Destroy(oldText.gameObject);
        }
        else
        {
            oldText.GetComponent<UIAnimationInOutPlaylist>().PlayOut().tween
                .OnComplete(() =>
                {
                    Destroy(oldText.gameObject);
                });
        }
    }

    private void NewTextPlayIn(Text text)
    {
        // Set first, so that a later replacement or Hide acts on this text.
        currentText = text;
        text.gameObject.SetActive(true);
        var anim = text.GetComponent<UIAnimationInOutPlaylist>();
        if (anim == null)
        {
            // endAnims always play after the new text is in: immediately when there is no in
            // animation, otherwise when the in animation completes.
            Array.ForEach(endAnims, v => v.Play());
            return;
        }
        
        anim.InitializeAnimations();
        anim.PlayIn().tween.OnComplete(() =>
        {
            Array.ForEach(endAnims, v => v.Play());
        });
    }

    private void DestroyCurrent()
    {
        // Only spawned copies are destroyed. In the other modes the text object is kept and is
        // only marked not visible.
        if (isReplaceMode && currentText != null)
        {
            Destroy(currentText.gameObject);
        }

        isVisible = false;
    }
}
