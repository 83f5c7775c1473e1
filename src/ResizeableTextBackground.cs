/*
 * Resizes its own RectTransform to fit a target text, clamped between MinSize and MaxSize. Awake
 * caches both transforms only when TargetText is set, and UpdateText does nothing without one.
 */
using Components.Attributes;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class ResizeableTextBackground : MonoBehaviour {
  [AllowNone] public Text TargetText;
  public Vector2 MaxSize = new(200, 100);
  public Vector2 MinSize = new(0, 0);
  private RectTransform m_TextTrans;
  private RectTransform m_Trans;

  public virtual void UpdateText(string text) {
    if(TargetText != null) {
      // Growing to MaxSize first lets the text lay out in the largest allowed area before its
      // preferred size is measured.
      m_Trans.sizeDelta = MaxSize;
      TargetText.text = text;
      // Preferred width plus the text's left inset minus offsetMax.x, which is negative when
      // inset, e.g. 150 + 10 − (−10) = 170.
      var w = LayoutUtility.GetPreferredWidth(m_TextTrans) + m_TextTrans.offsetMin.x - m_TextTrans.offsetMax.x;
      var h = LayoutUtility.GetPreferredHeight(m_TextTrans) + m_TextTrans.offsetMin.y - m_TextTrans.offsetMax.y;
      m_Trans.sizeDelta = new Vector2(
        Mathf.Clamp(w, MinSize.x, MaxSize.x),
        Mathf.Clamp(h, MinSize.y, MaxSize.y)
      );
    }
  }

  protected virtual void Awake() {
    if(TargetText == null) {
      return;
    }

    m_TextTrans = TargetText.rectTransform;
    m_Trans = GetComponent<RectTransform>();
  }
}
