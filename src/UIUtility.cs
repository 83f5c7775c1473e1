using System;
using Components.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI helpers of the game views.
/// </summary>
public static partial class UIUtility {
  /// <summary>
  /// The number colours of a gain and of a loss (top and bottom of the text gradient).
  /// </summary>
  public static Color2 PositiveColor {
    get { return new Color2 { topColor = new Color(1f, 0.92f, 0.4f), bottomColor = new Color(1f, 0.65f, 0.1f) }; }
  }

  public static Color2 NegativeColor {
    get { return new Color2 { topColor = new Color(0.6f, 0.85f, 1f), bottomColor = new Color(0.25f, 0.55f, 1f) }; }
  }

  /// <summary>
  /// The anchoredPosition that puts target at the place of rect on the screen: rect's pivot
  /// taken through world space into target's parent, less target's anchor reference point.
  /// </summary>
  public static Vector2 CalcAnchoredPosOfRectTransform(this RectTransform rect, RectTransform target) {
    var parent = target.parent as RectTransform;
    Vector3 world = rect.position;
    if(parent == null) {
      return world;
    }
    Vector2 local = parent.InverseTransformPoint(world);
    var parentRect = parent.rect;
    var anchor = (target.anchorMin + target.anchorMax) * 0.5f;
    var anchorRef = new Vector2(parentRect.x + parentRect.width * anchor.x, parentRect.y + parentRect.height * anchor.y);
    return local - anchorRef;
  }

  /// <summary>
  /// Colours the number with the gradient (top and bottom); without a gradient component the text
  /// takes the bottom colour. The colour is kept as the sprite's sign colours, so that setting its
  /// value afterwards does not paint it back.
  /// </summary>
  public static void SetNumberColor2(DigitSprite sprite, Color2 color) {
    if(sprite == null || color == null) {
      return;
    }
    if(sprite.autoChangeColor) {
      sprite.positiveColor = color;
      sprite.negativeColor = color;
    }
    SetTextColor2(sprite.NumText, color);
  }

  private static void SetTextColor2(Text text, Color2 color) {
    if(text == null || color == null) {
      return;
    }
    var gradient = text.GetComponent<ITextGradientColor>();
    if(gradient != null) {
      gradient.SetColors(color);
    } else {
      text.color = color.bottomColor;
    }
  }

  /// <summary>
  /// Counts the number from its current value to value, one unit a tick of increment seconds,
  /// but never longer than duration. The result holds the tween and the time it takes.
  /// </summary>
  public static AnimResult PlayNumberAnimationByTicks(DigitSprite sprite, long value, Color2 color = null,
    Action onComplete = null, float increment = 0.01f, float duration = 1f) {
    return PlayNumberAnimationInFixedTime(sprite, value, color, onComplete, TicksDuration(sprite.Value, value, increment, duration));
  }

  /// <summary>
  /// The Text form: the count is written through format ("{0}" is the number).
  /// </summary>
  public static AnimResult PlayNumberAnimationByTicks(Text text, long value, Color2 color = null, string format = "{0}",
    Action onComplete = null, float increment = 0.01f, float duration = 1f) {
    return PlayNumberAnimationInFixedTime(text, value, color, format, onComplete, TicksDuration(ParseNumber(text), value, increment, duration));
  }

  /// <summary>
  /// Counts the number from its current value to value in exactly duration seconds; the final
  /// value is set again on completion.
  /// </summary>
  public static AnimResult PlayNumberAnimationInFixedTime(DigitSprite sprite, long value, Color2 color = null,
    Action onComplete = null, float duration = 1f) {
    SetNumberColor2(sprite, color);
    var tween = DOTween.To(() => sprite.Value, v => sprite.Value = v, value, duration).OnComplete(() => {
      sprite.Value = value;
      onComplete?.Invoke();
    });
    return new AnimResult(tween, duration);
  }

  public static AnimResult PlayNumberAnimationInFixedTime(Text text, long value, Color2 color = null, string format = "{0}",
    Action onComplete = null, float duration = 1f) {
    SetTextColor2(text, color);
    long shown = ParseNumber(text);
    var tween = DOTween.To(() => shown, v => {
      shown = v;
      text.text = string.Format(format, v);
    }, value, duration).OnComplete(() => {
      text.text = string.Format(format, value);
      onComplete?.Invoke();
    });
    return new AnimResult(tween, duration);
  }

  private static float TicksDuration(long from, long to, float increment, float duration) {
    return Mathf.Min(Math.Abs(to - from) * increment, duration);
  }

  private static long ParseNumber(Text text) {
    long number;
    return text != null && long.TryParse(text.text, out number) ? number : 0;
  }
}
