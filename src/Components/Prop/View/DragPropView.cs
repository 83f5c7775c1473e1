/*
 * Lets the player long-press this object, drag it across the screen and drop it on a zone that
 * names a user. OnMouseDown records the press time, depth and grab offset. OnMouseOver turns a
 * press held longer than pressDuration into Press, and OnMouseDrag then moves the object.
 * OnMouseUp or OnDisable finish through EndDrag, which reports the target to onDragToUser, snaps
 * the object back and returns to Idle. Every status change goes through the Status setter, which
 * swaps the effects.
 */
using System;
using Common;
using DG.Tweening;
using MoreMountains.NiceVibrations;
using UnityEngine;
using Components.Attributes;
using Components.Audio;
using Nornerio.Bamboo.Prop.View;

namespace Components.Prop.View
{
    [RequireComponent(typeof(BoxCollider))]
    public class DragPropView : ModelingViewInTime<DragPropView.Model>
    {
        [Serializable]
        public class Model
        {
            public Action onPress;
            public Action<string> onDragToUser;
        }

        [AllowNone]
        [SerializeField] private Canvas renderCanvas;
        [SerializeField, ArrayLabel(typeof(DragPropStatus))] private GameObject[] effects;
        [SerializeField] private float pressDuration;
        [SerializeField] private AudioClip pressAudio;
        [SerializeField] private float pressEffectDuration;
        [SerializeField] private AudioClip dropAudio;
        [SerializeField] private float dropEffectDuration;

        private Camera RenderCamera => renderCanvas?.worldCamera ?? Camera.main;

        public void SetActive(bool isActive)
        {
            // With the collider off, Unity sends none of the mouse callbacks below, so the prop
            // can no longer be pressed or dragged.
            GetComponent<Collider>().enabled = isActive;
        }

        public DragPropStatus Status
        {
            get => _status;
            // Only a real change calls PlayEffect, so setting Drag on every drag frame does not
            // restart the effects.
            private set
            {
                if (value != _status)
                {
                    _status = value;
                    PlayEffect();
                }
            }
        }

        private Vector3 offset;            //记录拖动物体和鼠标的偏移
        private float zCoord;              //记录物体在世界坐标里z坐标的值
        private Vector3 originalLocalPos;
        private Action<string> onDragToUser;
        private Action onPress;
        /// <summary>
        /// Null means no long-press is pending; it is cleared when the press fires, on mouse up and
        /// on disable.
        /// </summary>
        private float? startPressTime;
        private DragPropStatus _status;

        private readonly RaycastHit[] _dragHoveredResults = new RaycastHit[1000];

        private void Awake()
        {
            originalLocalPos = transform.localPosition;
        }

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            onPress = model.onPress;
            onDragToUser = model.onDragToUser;
        }

        /// <summary>
        /// Depth and offset are fixed here so the object keeps its camera distance and grab point
        /// while dragging.
        /// </summary>
        private void OnMouseDown()
        {
            startPressTime = Time.time;
            //如你所料Z表示深度
            zCoord = RenderCamera.WorldToScreenPoint(transform.position).z;
            //offset使用来控制移动时是否是以鼠标点击时为中心
            offset = transform.position - GetMouseAsWorldPoint();
        }

        private void OnMouseOver()
        {
            if (Status != DragPropStatus.Idle) return;
            if (startPressTime == null) return;
            // Example: with pressDuration 0.5 and a press at time 10.0, frames up to 10.5 return
            // here and the first later frame enters Press, but only while the pointer stays over
            // the collider.
            if (Time.time - startPressTime <= pressDuration) return;
            startPressTime = null;
            Status = DragPropStatus.Press;
            App.audioPlayer.PlayOneShot(pressAudio, AudioSourceType.system);
            MMVibrationManager.Haptic(HapticTypes.HeavyImpact);
            onPress?.Invoke();
        }

        private void OnMouseDrag()
        {
            if (Status == DragPropStatus.Idle) return;
            Status = DragPropStatus.Drag;
            transform.position = GetMouseAsWorldPoint() + offset;
            TriggerDragHoveredEvents();
        }

        private void OnMouseUp()
        {
            startPressTime = null;
            if (Status == DragPropStatus.Idle) return;
            // A zone with a null or empty name counts as no target.
            var target = GetDropPropZone();
            var targetUserName = target?.GetUserName();
            if (!string.IsNullOrEmpty(targetUserName))
            {
                Status = DragPropStatus.Drop;
                App.audioPlayer.PlayOneShot(dropAudio, AudioSourceType.system);
            }

            // Runs for every non-idle release, so onDragToUser also receives null or an empty name
            // when there was no named zone.
            EndDrag(targetUserName);
        }

        /// <summary>
        /// Disabling mid-press or mid-drag cancels with a null target, so listeners are told and
        /// the position is reset.
        /// </summary>
        private void OnDisable()
        {
            startPressTime = null;
            if (Status != DragPropStatus.Idle)
                EndDrag(null);
        }

        private void EndDrag(string targetUserName)
        {
            onDragToUser?.Invoke(targetUserName);
            transform.localPosition = originalLocalPos;
            Status = DragPropStatus.Idle;
        }

        private void PlayEffect()
        {
            // Effects are indexed by the status cast to int; every slot is hidden first.
            effects.ForEach(x => x.SetActive(false));
            if (Status == DragPropStatus.Press || Status == DragPropStatus.Drop)
            {
                GameObject effectPrefab = effects[(int) Status];
                var duration = Status == DragPropStatus.Press ? pressEffectDuration : dropEffectDuration;
                // Press and Drop spawn a temporary copy that keeps its world pose, so the effect
                // outlives the immediate switch back to Idle in EndDrag; DOTween destroys it after
                // the configured duration.
                var effectInstance = Instantiate(effectPrefab, transform.parent, true);
                effectInstance.SetActive(true);
                DOTween.Sequence().AppendInterval(duration).AppendCallback(() =>
                {
                    effectInstance.SetActive(false);
                    Destroy(effectInstance);
                });
            }
            else
            {
                effects[(int) Status].SetActive(true);
            }
        }

        private IDropPropZone GetDropPropZone()
        {
            var ray = RenderCamera.ScreenPointToRay(Input.mousePosition);
            foreach (var hit in Physics.RaycastAll(ray))
            {
                var zone = hit.transform.GetComponent<IDropPropZone>();
                if (zone != null) return zone;
            }

            return null;
        }

        private void TriggerDragHoveredEvents()
        {
            var ray = RenderCamera.ScreenPointToRay(Input.mousePosition);
            int len = Physics.RaycastNonAlloc(ray, _dragHoveredResults);
            if (len <= 0) return;
            for (int i = 0; i < len; i++)
            {
                var hit = _dragHoveredResults[i];
                if (hit.transform == null) continue;
                hit.transform.GetComponent<IDragHoveredEvent>()?.OnHovered();
            }
        }

        //将鼠标坐标转换为世界坐标
        private Vector3 GetMouseAsWorldPoint()
        {
            Vector3 mousePoint = Input.mousePosition;
            mousePoint.z = zCoord;      //让物体的二维坐标和相机的屏幕坐标一致
            return RenderCamera.ScreenToWorldPoint(mousePoint);
        }
    }
}
