/*
 * Shows a long value in a Text through a format string, optionally with a sign, and recolours a
 * text gradient by sign. Setting Value redraws at once; the Text and gradient components are
 * looked up on first use and cached.
 */
using System;
using Components;
using Components.Attributes;
using Components.UI;
using Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class DigitSprite : MonoBehaviour {
  [FormerlySerializedAs("NumText"), Header("Text节点，不配置会自动搜索")]
  [AllowNone]
  [SerializeField] private Text text;

  [Header("显示格式：{0}会显示为数字")]
  public string format = "{0}";

  [FormerlySerializedAs("ShowSign")]
  [Header("显示数字符号位")]
  public bool showSign = true;

  [Header("0显示符号位")]
  public bool showZeroSign = true;

  [Header("非负数颜色，有默认值")]
  public Color[] positiveColor;

  [Header("负数颜色，有默认值")]
  public Color[] negativeColor;

  [Header("颜色可变")]
  public bool autoChangeColor = true;

  private long _value;

  public long Value {
    get => _value;
    set {
      _value = value;
      UpdateView();
    }
  }

  public Text NumText {
    get {
      if(text == null) {
        text = GetComponent<Text>();
      }
      return text;
    }
  }

  private ITextGradientColor _gradientColor;

  private ITextGradientColor Gradient {
    get {
      // The gradient is optional; when none is found the lookup repeats on each access and the
      // colour step is skipped.
      if(_gradientColor == null) {
        _gradientColor = NumText.GetComponent<ITextGradientColor>();
      }
      return _gradientColor;
    }
  }

  public void ClearValue() {
    // Clears the text without calling UpdateView, so the current colours stay.
    NumText.text = string.Empty;
    _value = 0;
  }

  private void UpdateView() {
    ChangeColor();
    // With showZeroSign the pattern gives 5 as "+5", -5 as "-5" and 0 as "+0"; without it zero
    // prints "0"; with showSign off, plain ToString still prints "-5".
    NumText.text = string.Format(format,
      showSign ? _value.ToString(showZeroSign ? "+#;-#;+0" : "+#;-#;0") : _value.ToString()
    );
  }

  private void ChangeColor() {
    if(autoChangeColor) {
      // Zero counts as non-negative; an empty or null colour array falls back to the UIUtility
      // colours.
      Gradient?.SetColors(_value >= 0
        ? positiveColor.IsNullOrEmpty() ? UIUtility.PositiveColor : positiveColor
        : negativeColor.IsNullOrEmpty() ? UIUtility.NegativeColor : negativeColor);
    }
  }
}
