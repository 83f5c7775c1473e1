/*
 * On non-mobile platforms, hovering the Graphic for 1.15 s shows a tip FlagView with tipText. The
 * tip is created from the "HoverTipView" popup prefab as a child on first use and reused after
 * that. Leaving cancels a pending timer and hides the tip, and the tip also hides itself 3 s after
 * showing. The tip's arrow image is placed on the tip's edge facing back along the offset and
 * rotated to point that way.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace Components.UI
{
    [RequireComponent(typeof(Graphic))]
    public class HoverTip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public string tipText;
        public Vector2 tipOffset;
        public DirectionType popDirection = DirectionType.Auto;

        FlagView tipView;

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (FeatureConfig.IsMobile) return;

            // Killing by this id first means repeated enters restart a single timer. It does not
            // touch the tip's own sequence, which is keyed by the FlagView.
            DOTween.Kill(this);
            DOTween.Sequence().SetId(this).AppendInterval(1.15f).onComplete = ShowTip;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (FeatureConfig.IsMobile) return;

            DOTween.Kill(this);
            if (tipView != null)
            {
                tipView.Show(false);
            }
        }

        [Cheers.ClickMe]
        void ShowTip()
        {
            if (tipView == null)
            {
                var tip = GameBase.PopupConfig.Instance.GetPopupPrefab<FlagView>("HoverTipView");
                tipView = GameObject.Instantiate<FlagView>(tip, this.transform, false);
            }

            var rect = tipView.Show(true, 3)
                .Show(tipText)
                .rectTransform;

            var imgTrans = tipView.img.rectTransform;

            // Fixed mode keeps the tip's pivot centred and compares the offset's slope with the
            // tip's width/height ratio.
            bool isFixed = true;
            var off = -tipOffset;

            Vector2 anchor;
            // Example: a 200×100 tip gives inv 2. tipOffset (0, -50) makes off (0, 50) and ratio
            // 0, so the anchor is (0, 1), mapped to (0.5, 1), the top centre. off (300, 50) gives
            // ratio 6 > 2, so the anchor is (1, 0.33), mapped to (1, 0.67). With off.y = 0 the
            // ratio is infinite, so the horizontal branch is taken.
            if(popDirection == DirectionType.Auto && off != Vector2.zero)
            {
                //方向不固定
                float inv = isFixed ? Mathf.Abs(rect.sizeDelta.x / rect.sizeDelta.y) : 1f;
                float ratio = off.x / off.y;
                if(Mathf.Abs(ratio) > inv)
                {
                    anchor = new Vector2(1f, inv / ratio) * (off.x > 0 ? 1 : -1);
                }
                else
                {
                    anchor = new Vector2(ratio / inv, 1f) * (off.y > 0 ? 1 : -1);
                }
                anchor = (anchor + Vector2.one) * 0.5f;
            }
            else
            {
                // Also used when tipOffset is zero, because the auto calculation would divide zero
                // by zero.
                anchor = popDirection.ToAnchor();
            }

            rect.pivot = isFixed ? Vector2.one * 0.5f : anchor;
            rect.anchoredPosition = tipOffset;

            imgTrans.anchorMax = imgTrans.anchorMin = anchor;
            imgTrans.anchoredPosition = Vector2.zero;

            // Example: off (0, 50) points straight up, so the arrow turns 180° from down.
            imgTrans.localEulerAngles = imgTrans.localEulerAngles.WithNewZ(Vector2.SignedAngle(Vector2.down, off));
        }
    }
}
