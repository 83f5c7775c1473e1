// Stand-in for DOTween (DOTweenModuleUI): RectTransform.DOAnchorPos3D, which the files call beside the shortcuts in
// ShortcutsUI.cs; the tween moves anchoredPosition3D to its end value on the player's frames.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static partial class DOTweenModuleUI
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.To(() => target.anchoredPosition3D, x => target.anchoredPosition3D = x, endValue, duration).SetTarget(target);
    }
}
