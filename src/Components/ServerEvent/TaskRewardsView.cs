/*
 * Shows reward items on a carousel faked in a flat layout. Children of _rewardsParent are placed
 * on a circle around the y axis, and their x spacing and scale grow toward the front, which is
 * negative z. UpdateModel clears old items, creates a showcase for each item and lays them out
 * evenly. With at least two items, it starts a looping sequence that turns the ring by one slot
 * each show-plus-scroll interval. Tweens carry this or _rewardsParent as ids, so enable, disable
 * and stop act on both together.
 */
using System.Collections.Generic;
using DG.Tweening;
using Components.Prop;
using Components.Prop.Extension;
using UnityEngine;
using Nornerio.Bamboo.Prop.Data;
using UnityEngine.UI;

namespace Components.ServerEvent
{
    public class TaskRewardsView : MonoBehaviour
    {
        [Header("半径")] [SerializeField] private float                        _radius             = 100;
        [Header("物体大小缩放比例")] [SerializeField] private float                        _scaleAddMultiple   = 0.3f;
        [Header("疏密间隔缩放比例")] [SerializeField] private float                        _xSpaceAddMultiple  = 0.3f;
        [Header("转到下一个展示物体时长")] [SerializeField] private float                        _scrollTimeCost     = 0.2f;
        [Header("物体展示时长")] [SerializeField] private float                        _showTimeCost       = 0.5f;
        [Header("生成道具外观放大倍率")] [SerializeField] private float                        _propScale          = 1000;
        [SerializeField] private PropAndRewardObjectConfig _config;
        [SerializeField] private Transform                 _rewardsParent;
        [SerializeField] private GameObject                _loading;
        [SerializeField] private GameObject                _rewardPrefab;
        [SerializeField] private Image                     _rewardBg;

        private int   _previewPropIdx;
        /// <summary>
        /// In degrees: rotation stops once the new front item is within this angle of facing front.
        /// </summary>
        private float _stopAngleAllowErrorValue = 1;

        private void OnEnable()
        {
            // Resumes paused carousel tweens, so hiding the object freezes the rotation rather
            // than ending it.
            DOTween.Play(this);
            DOTween.Play(_rewardsParent);
        }

        private void OnDisable()
        {
            DOTween.Pause(this);
            DOTween.Pause(_rewardsParent);
        }

        private void ShowRewardBg(bool isShow)
        {
            _rewardBg.enabled = isShow;
        }

        public void ShowLoading(bool isShow)
        {
            // Entering or leaving loading destroys existing items and stops scrolling; the
            // background is hidden while loading.
            ClearPropItems();
            _loading.SetActive(isShow);
            ShowRewardBg(!isShow);
        }

        public void UpdateModel(IEnumerable<IPropViewItem> items)
        {
            ShowLoading(false);
            InstantiatePropItems(items);
            ScrollCircle();
        }

        private void ClearPropItems()
        {
            StopScroll();
            _rewardsParent.DestroyAllChildren();
            // DetachChildren empties the child list right away, so the layout and index math that
            // follows counts only the new items.
            _rewardsParent.DetachChildren();
        }

        private void InstantiatePropItems(IEnumerable<IPropViewItem> items)
        {
            items.ForEach(CreateProp);
            ResetScroll();
        }

        private void CreateProp(IPropViewItem item)
        {
            var prefab   = Instantiate(_rewardPrefab, _rewardsParent);
            var showcase = prefab.GetComponent<PropItemSimpleShowcase>();
            showcase.gameObject.SetActive(true);
            showcase.prop = item;
            if (item is PropItem propItem)
            {
                var property = propItem.prop;
                // PropItem and RewardItem get a model and name from the config; other item types
                // get only the scale and object name.
                _config.CreateProp(property, showcase.RewardRoot, false);
                if (showcase.Name != null) showcase.Name.Show(false, -1).Show(property.name);
            }
            else if (item is RewardItem propertyRewardItem)
            {
                var reward = propertyRewardItem.reward;
                _config.CreateReward(reward, showcase.RewardRoot, false);
                if (showcase.Name != null) showcase.Name.Show(false, -1).Show(reward.GetName());
            }
            showcase.RewardRoot.localScale = Vector3.one * _propScale;
            var trans        = showcase.transform;
            // Named by sibling index, for example Reward0 for the first item.
            trans.name = $"Reward{trans.GetSiblingIndex()}";
        }
        #region 自动滚动展示

        private void StopScroll()
        {
            DOTween.Kill(_rewardsParent);
            DOTween.Kill(this);
        }

        private void ScrollCircle()
        {
            StopScroll();
            ResetScroll();
            // With zero or one item, the items are laid out but not rotated.
            if (_rewardsParent.childCount <= 1) return;
            // Infinite loop: each cycle waits the show plus scroll time, then ScrollNext starts
            // its own per-frame tween under the _rewardsParent id.
            DOTween.Sequence().SetId(this).AppendInterval(_showTimeCost + _scrollTimeCost).SetLoops(-1)
                .AppendCallback(ScrollNext);
        }

        private void ResetScroll()
        {
            _previewPropIdx = 0;
            float angleRad = 0;
            // For example, 4 children are 90° apart, and child 0 at angle 0 sits at (0, 0,
            // -radius), the front.
            var   angleIntervalRad = GetAngleIntervalDeg() * Mathf.Deg2Rad;
            foreach (Transform child in _rewardsParent)
            {
                SetChildTransform(child, angleRad);
                angleRad += angleIntervalRad;
            }
            ShowName(0,true);
        }

        private void ScrollNext()
        {
            ShowName(_previewPropIdx,false);
            var angleIntervalRad = GetAngleIntervalDeg() * Mathf.Deg2Rad;
            float childScrolledAngle = 0;
            // Advances with wrap-around; with 4 items, index 3 goes back to 0.
            _previewPropIdx = _previewPropIdx < _rewardsParent.childCount - 1 ? _previewPropIdx + 1 : 0;
            DOTween.Sequence().SetId(_rewardsParent).OnUpdate(() =>
            {
                // The per-frame step is interval × deltaTime / scroll time. For example, 90° with
                // 0.2 s at 60 fps gives 7.5° per frame; a scroll time of 0 jumps a whole interval
                // at once.
                childScrolledAngle -= _scrollTimeCost == 0 ? angleIntervalRad : angleIntervalRad * Time.deltaTime / _scrollTimeCost;
                foreach (Transform child in _rewardsParent)
                {
                    // The +1 starts the new front item one interval ahead, so it reaches angle 0
                    // as childScrolledAngle falls by one interval.
                    var angle = (child.GetSiblingIndex() - _previewPropIdx + 1) * angleIntervalRad;
                    SetChildTransform(child, angle + childScrolledAngle);
                }
                // When the new front item is in place, its name is shown and only this tween is
                // killed, leaving the outer loop running.
                if (RotateEnd())
                {
                    ShowName(_previewPropIdx,true);
                    DOTween.Kill(_rewardsParent);
                }
            }).SetLoops(-1);
        }

        #endregion

        #region 透视渲染

        private void SetChildTransform(Transform child, float angle)
        {
            // Angle 0 maps to the front (z = -radius), and π/2 maps to the right side (x =
            // radius).
            var pos = GetOrthogonalSpaceNormalizedPos(angle) * _radius;
            // With the default 0.3, x spacing is 1.3 at the front, 1 at the sides and 0.7 at the
            // back.
            pos.x *= GetPerspectiveRenderXSpaceMultiple(pos.z);
            pos.y = child.localPosition.y;
            child.localPosition =  pos;
            // Scale uses the same formula with _scaleAddMultiple, so with the defaults it ranges
            // from 1.3 at the front to 0.7 at the back.
            child.localScale    = GetPerspectiveRenderScaleMultiple(child.localPosition.z) * Vector3.one;
        }
        
        private float GetAngleIntervalDeg()
        {
            return 360f / _rewardsParent.childCount;
        }

        private Vector3 GetOrthogonalSpaceNormalizedPos(float angle)
        {
            return new Vector3(Mathf.Sin(angle), 0, -Mathf.Cos(angle));
        }

        private float GetPerspectiveRenderXSpaceMultiple(float localPosZ)
        {
            return -localPosZ / _radius * _xSpaceAddMultiple + 1;
        }

        private float GetPerspectiveRenderScaleMultiple(float localPosZ)
        {
            return -localPosZ / _radius * _scaleAddMultiple + 1;
        }
        #endregion

        private bool RotateEnd()
        {
            var prePos = _rewardsParent.GetChild(_previewPropIdx).localPosition;
            var angle = Vector3.Angle(prePos, Vector3.back);
            var cross = Vector3.Cross(prePos, Vector3.back);
            // The cross product here reduces to (0, x, 0), so the angle is positive while the item
            // is right of front and negative once it passes left. The test is therefore also true
            // after an overshoot.
            angle *= Mathf.Sign(Vector3.Dot(cross, Vector3.up));
            return angle < _stopAngleAllowErrorValue;
        }

        private void ShowName(int index, bool isShow)
        {
            // An out-of-range index is ignored, for example ShowName(0) on an empty ring.
            if (_rewardsParent.childCount <= index) return;
            var showcase = _rewardsParent.GetChild(index).GetComponent<PropItemSimpleShowcase>();
            if (showcase.Name != null) showcase.Name.Show(isShow);
            // UpdateName runs even when the showcase has no Name.
            showcase.UpdateName();
        }
    }
}
