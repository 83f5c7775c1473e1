/*
 * Pages a content RectTransform along x in groups of a fixed number of elements.
 * UpdateScrollRectInfo stores the element rects, the group size and the callbacks, then aligns to
 * the group holding the front item. SnapMove is reached from a drag or the buttons; it shifts by
 * one group, calls the before-callback, tweens the content and reports the new first index when
 * the tween finishes. The front and back buttons show only when a previous or next group exists.
 */
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Extensions
{
    [ExecuteInEditMode]
    public class ScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        [SerializeField]
        private RectTransform content;
        [SerializeField]
        private bool horizontal;
        [SerializeField]
        private bool vertical;
        [SerializeField]
        private int space;
        [SerializeField]
        private float moveDuration = 0.2f;
        [SerializeField]
        private GameObject frontButton;
        [SerializeField]
        private GameObject backButton;

        private Action _beforeUpdate;
        private Action<int> _updateFocusElementIndex;
        private Rect[] _elementsLengths;
        private int _firstItemIndexInGroup;
        private int _groupUnitLength;
        private Tweener _moveTweener;

        public void UpdateScrollRectInfo(Rect[] elementsLengths, int groupUnitLength, int frontItemIndex, Action beforeUpdate, Action<int> updateFocusElementIndex)
        {
            _beforeUpdate = beforeUpdate;
            _updateFocusElementIndex = updateFocusElementIndex;
            _elementsLengths = elementsLengths;
            _groupUnitLength = groupUnitLength;
            // Integer division rounds down to a group start, so groupUnitLength must be above
            // zero: front item 7 with groups of 3 gives 7/3*3 = 6.
            SetLocalPosition(frontItemIndex / _groupUnitLength * _groupUnitLength);
            UpdateBtnVisible();
        }

        private void SetLocalPosition(int firstItemIndexInGroup, Action moveCompleteAction = null)
        {
            _firstItemIndexInGroup = firstItemIndexInGroup;
            // The offset is the width sum of all earlier elements plus one spacing per element;
            // widths 100 and 120 with space 10 at index 2 give 240.
            float frontDistance = _elementsLengths.Take(firstItemIndexInGroup).Sum(r => r.width) + firstItemIndexInGroup * space;
            var moveLocalPos = new Vector3(-frontDistance, content.localPosition.y);

            _moveTweener?.Kill();
            _moveTweener = content.DOLocalMove(moveLocalPos, moveDuration).OnComplete(() => moveCompleteAction?.Invoke()).SetId(this);
        }

        private Vector2 _beginDragPos;

        public void OnBeginDrag(PointerEventData eventData)
        {
            _beginDragPos = eventData.position;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            var axis = new Vector2(horizontal ? 1 : 0, vertical ? 1 : 0);
            var delta = eventData.position - _beginDragPos;
            delta *= axis;
            float deltaScalar = delta.x + delta.y;
            // Movement on disabled axes is zeroed first, so only a drag over one unit on an
            // enabled axis pages; a leftward or downward drag goes to the next group.
            if (delta.SqrMagnitude() > 1)
            {
                SnapMove(deltaScalar < 0);
            }
            _beginDragPos = Vector2.zero;
        }

        public void SnapMoveToNext()
        {
            SnapMove(true);
        }

        public void SnapMoveToBefore()
        {
            SnapMove(false);
        }

        private void SnapMove(bool moveToNextGroup)
        {
            int moveIndex = _firstItemIndexInGroup + (moveToNextGroup ? _groupUnitLength : -_groupUnitLength);
            // Out-of-range targets are ignored, so neither callback runs at the ends.
            if (moveIndex < 0 || moveIndex >= _elementsLengths.Length)
            {
                return;
            }
            _beforeUpdate?.Invoke();
            SetLocalPosition(moveIndex, () => _updateFocusElementIndex?.Invoke(_firstItemIndexInGroup));
            UpdateBtnVisible();
        }

        private void UpdateBtnVisible()
        {
            frontButton.SetActive(_firstItemIndexInGroup != 0);
            backButton.SetActive(_firstItemIndexInGroup + _groupUnitLength < _elementsLengths.Length);
        }

        public void OnDrag(PointerEventData eventData)
        {

        }
    }
}
