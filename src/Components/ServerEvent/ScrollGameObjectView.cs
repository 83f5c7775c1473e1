/*
 * Lays out item views on a horizontal circle around _parent and turns it like a carousel, with the
 * item at _previewIdx at the front. UpdateModel rebuilds and places the items. ScrollCircle snaps
 * or animates to a start index, then may start a DOTween sequence that steps to the next item
 * forever. Depth is faked: nearer items are spread wider, scaled up and drawn last. Looping
 * sequences use this component as their tween id and move tweens use _parent, which is how
 * StopScroll and the enable and disable handlers find them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Components.ServerEvent
{
    [Serializable]
    public class ScrollGameObjectViewModel
    {
        public List<ScrollItem> scrollItems;
        public int startIndex;
    }

    public class ScrollGameObjectView : MonoBehaviour
    {
        [Header("半径")] [SerializeField] private float _radius = 100;
        [Header("物体大小缩放比例")] [SerializeField] private float _scaleAddMultiple = 0.3f;
        [Header("疏密间隔缩放比例")] [SerializeField] private float _xSpaceAddMultiple = 0.3f;
        [Header("转到下一个展示物体时长")] [SerializeField] private float _scrollTimeCost = 0.2f;
        [SerializeField] private Ease _moveEase = Ease.Linear;
        [Header("物体展示时长")] [SerializeField] private float _showTimeCost = 0.5f;
        [SerializeField] private Transform _parent;
        [SerializeField] private GameObject _itemPrefab;
        [Header("禁用自动展示下一个物体")] [SerializeField] private bool _disableAutoScroll;

        [Header("生成道具外观放大倍率")] [SerializeField] private float _propScale = 1000;
        
        private int _previewIdx;
        private ScrollItemView[] _items;

        private void OnEnable()
        {
            DOTween.Play(this);
            DOTween.Play(_parent);
        }

        private void OnDisable()
        {
            // Pausing rather than killing lets the loop and any move resume when the object is
            // enabled again.
            DOTween.Pause(this);
            DOTween.Pause(_parent);
        }

        public void UpdateModel(ScrollGameObjectViewModel model)
        {
            ClearPropItems();
            InstantiateItems(model.scrollItems);
            ScrollCircle(model.startIndex);
        }

        private void ClearPropItems()
        {
            StopScroll();
            _items = null;
            _parent.DestroyAllChildren();
            // Detaching empties _parent's child list at once, so the new items' sibling indices,
            // used in their names, start from zero.
            _parent.DetachChildren();
        }

        private void InstantiateItems(IEnumerable<ScrollItem> scrollItems)
        {
            _items = scrollItems.Select(CreateItem).ToArray();
            ResetScroll();
        }

        private ScrollItemView CreateItem(ScrollItem item)
        {
            var child = Instantiate(_itemPrefab, _parent).GetComponent<ScrollItemView>();
            
            child.UpdateView(item, _propScale);
            
            var childTrans = child.transform;
            // Names are the sibling index followed by the item name, for example 0Sword for the
            // first child.
            childTrans.name = childTrans.GetSiblingIndex() + item.name;
            return child;
        }

        private void StopScroll()
        {
            _parent.DOKill(false);
            this.DOKill(false);
        }

        public void ScrollCircle(int startIdx, bool moveTo = false, float moveTime = -1)
        {
            StopScroll();
            if (moveTo)
            {
                ScrollTo(startIdx, moveTime);
            }
            else
            {
                ResetScroll(startIdx);
            }
            
            if (_items.Length <= 1)
            {
                return;
            }

            if (_disableAutoScroll)
            {
                return;
            }

            // Each loop waits show time plus scroll time and then steps, so the move tween runs
            // for the scroll time and the item then rests for the show time.
            DOTween.Sequence()
                .SetId(this)
                .AppendInterval(_showTimeCost + _scrollTimeCost)
                .SetLoops(-1)
                .AppendCallback(ScrollNext);
        }

        private void ResetScroll(int idx = 0)
        {
            _previewIdx = idx;
            SetChildrenTransform();
            ShowName(idx, true);
        }

        private void SetChildrenTransform(float childScrolledAngle = 0)
        {
            var angleInterval = GetAngleIntervalDeg() * Mathf.Deg2Rad;
            for (var i = 0; i < _items.Length; i++)
            {
                var child = _items[i].transform;
                // Angles count from the front item; with 5 items the interval is 72 degrees, so
                // item _previewIdx+1 sits at 72 and _previewIdx-1 at -72.
                var angle = (i - _previewIdx) * angleInterval;
                SetChildTransform(child, angle + childScrolledAngle);
            }

            var sorting = 0;
            // Sorting by local z descending puts the farthest item first among the siblings, so
            // the nearest is rendered last, on top.
            foreach (var child in _items.OrderByDescending(i => i.transform.localPosition.z))
            {
                child.transform.SetSiblingIndex(sorting);
                sorting++;
            }
        }

        private void ScrollNext()
        {
            var next = _previewIdx + 1;
            next = next >= _items.Length ? next - _items.Length : next;
            ScrollTo(next);
        }

        private void ScrollTo(int to, float customTime = -1)
        {
            if (customTime < 0)
            {
                customTime = _scrollTimeCost;
            }

            ShowName(_previewIdx, false);
            var from = _previewIdx;
            _previewIdx = to;
            ShowName(to, true);
            var dif = to - from;
            var count = _items.Length;
            var half = count / 2;

            // Takes the shorter way round; with 5 items (half 2), going from 4 to 0 gives dif -4,
            // which becomes 1, and with 4 items a dif of exactly -2 becomes 2, so ties turn
            // forward.
            if (dif <= -half)
            {
                dif += count;
            }
            else if (dif > half)
            {
                dif -= count;
            }

            var delta = dif * GetAngleIntervalDeg() * Mathf.Deg2Rad;
            // t runs from 1 to 0 and offsets each angle from the new front by t times delta, so at
            // t=1 the items sit where they were and at 0 where they belong.
            DOTween.To(t => SetChildrenTransform(t * delta), 1, 0, customTime)
                .SetEase(_moveEase)
                .SetId(_parent);
        }

        private void SetChildTransform(Transform child, float angle)
        {
            var pos = GetOrthogonalSpaceNormalizedPos(angle) * _radius;
            pos.x *= GetPerspectiveRenderXSpaceMultiple(pos.z);
            pos.y = child.localPosition.y;
            child.localPosition = pos;
            child.localScale = GetPerspectiveRenderScaleMultiple(child.localPosition.z) * Vector3.one;
        }

        private float GetAngleIntervalDeg()
        {
            return 360f / _items.Length;
        }
        
        /// <summary>
        /// width basis 半径为1的坐标位置
        /// </summary>
        private Vector3 GetOrthogonalSpaceNormalizedPos(float angle)
        {
            // Angle 0 maps to (0, 0, -1), the front of the circle, and 180 degrees to the back at
            // (0, 0, 1).
            return new Vector3(Mathf.Sin(angle), 0, -Mathf.Cos(angle));
        }

        private float GetPerspectiveRenderXSpaceMultiple(float localPosZ)
        {
            return -localPosZ / _radius * _xSpaceAddMultiple + 1;
        }

        private float GetPerspectiveRenderScaleMultiple(float localPosZ)
        {
            // With _radius 100 and _scaleAddMultiple 0.3, the front item (z -100) scales 1.3, side
            // items 1 and the back item 0.7; the x spread uses the same formula.
            return -localPosZ / _radius * _scaleAddMultiple + 1;
        }

        private void ShowName(int index, bool isShow)
        {
            if (_items.Length <= index)
            {
                return;
            }

            _items[index].Name.Show(isShow);
        }
    }
}
