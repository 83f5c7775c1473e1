using UnityEngine;

/// <summary>
/// UI helpers of the game views.
/// </summary>
public static class UIUtility {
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
}
