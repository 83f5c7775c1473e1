/*
 * Sets the sibling CanvasScaler's width/height match once in Awake from the screen aspect ratio.
 * It only does so when the scaler scales with screen size and uses MatchWidthOrHeight.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasScaler))]
[Obsolete("use CanvasConfiger")]
public class CanvasScaleFixer : MonoBehaviour {
    public Vector2 maxRatio = new Vector2(16, 9);

    public Vector2 minRatio = new Vector2(4, 3);

    void Awake() {
        var scaler = this.GetComponent<CanvasScaler>();
        if (scaler.uiScaleMode == CanvasScaler.ScaleMode.ScaleWithScreenSize
            && scaler.screenMatchMode == CanvasScaler.ScreenMatchMode.MatchWidthOrHeight) {
            float screenRatio = (float) Screen.width / Screen.height;
            float maxTargetRatio = maxRatio.x / maxRatio.y;
            float minTargetRatio = minRatio.x / minRatio.y;

            // Lerp clamps t to 0..1. A 4:3 or narrower screen matches width (0), and 16:9 or wider
            // matches height (1). A 1.6 screen gives (1.6-1.333)/(1.778-1.333) ≈ 0.6.
            scaler.matchWidthOrHeight = Mathf.Lerp(0f, 1f, (screenRatio - minTargetRatio) / (maxTargetRatio - minTargetRatio));
        }
    }
}
