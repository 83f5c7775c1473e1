/*
 * Snaps a vertical scroll list to whole rows once a free scroll slows down. Drag begin and end
 * toggle a flag, so Update ignores the velocity while the pointer is held. Once released, if the
 * vertical speed is nonzero but at or below the threshold, the velocity is cleared and the content
 * is tweened to the nearest multiple of cell height plus spacing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Prop.SeedShowcase
{
    public class ShowcaseScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private GridLayoutGroup contentLayoutGroup;
        [SerializeField, Header("滚动速度小于此指后自动吸附")]
        private float scrollSpeedStopAndSnap = 100;
        [SerializeField, Header("自动吸附时补间动画时间")]
        private float autoSnapMoveDuration = 0.1f;

        private bool isPointerStay = false;

        private void Update()
        {
            if (!isPointerStay && scrollRect.velocity.y != 0 && Mathf.Abs(scrollRect.velocity.y) <= scrollSpeedStopAndSnap)
            {
                scrollRect.velocity = Vector2.zero;
                AmendContentPosition();
            }
        }

        private Tweener _tweener;

        private void AmendContentPosition()
        {
            var stayPos = contentLayoutGroup.transform.localPosition;
            var cellSizeAndSpacing = contentLayoutGroup.cellSize.y + contentLayoutGroup.spacing.y;
            // Example: cell 100 plus spacing 20 gives 120; at y 250 the remainder is 10, below 60,
            // so the content moves down to 240.
            float overflowValue = stayPos.y % cellSizeAndSpacing;
            Vector3 movePos;

            if (overflowValue < cellSizeAndSpacing / 2f)
            {
                movePos = new Vector3(stayPos.x, stayPos.y - overflowValue, stayPos.z);
            }
            else
            {
                movePos = new Vector3(stayPos.x, stayPos.y + cellSizeAndSpacing - overflowValue, stayPos.z);
            }
            // Killing the running tween first stops two snaps from fighting over the position.
            _tweener?.Kill();
            _tweener = contentLayoutGroup.transform.DOLocalMove(movePos, autoSnapMoveDuration).SetId(this);
        }

        /// <summary>
        /// Jumps straight to the top with no tween, after stopping both motion sources.
        /// </summary>
        public void Reset()
        {
            scrollRect.velocity = Vector2.zero;
            _tweener?.Kill();
            contentLayoutGroup.transform.localPosition = Vector3.zero;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            isPointerStay = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            isPointerStay = false;
        }

        public void OnDrag(PointerEventData eventData)
        {

        }
    }
}
