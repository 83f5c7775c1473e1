/*
 * Turns vertical drags on a target transform into a rotation about its local X axis, and fires a
 * bool event once the rotation has moved far enough. A drag start records the starting angle. Each
 * drag step converts the vertical pointer delta through lenToAngle and applies it with RotateTo,
 * which clamps it to rotateRange. A drag stop tweens back to the start. Past switchThreshold the
 * event fires and, with autoBounceBack, the drag is ended early.
 */
#pragma warning disable CS0618  //Suppress obsolete warning

using System;
using DG.Tweening;
using Components.UI;
using UnityEngine;
using UnityEngine.Events;
using ViewComponents.Data;

namespace Home2.UI
{
    public class DragSwitch : MonoBehaviour
    {
        [SerializeField] private Transform target;
        [SerializeField] private float rotateRadius;
        /// <summary>
        /// In degrees; only instant rotations in RotateTo are clamped, animated ones are not.
        /// </summary>
        [SerializeField] private FloatRange rotateRange = new FloatRange(0f, 180f);
        [SerializeField] private float dragSensitivity = 10; // 1.0f = per pixel
        [SerializeField] private float switchThreshold = 170;
        [SerializeField] private bool autoBounceBack = true;
        [SerializeField] private float bounceTime = 0.3f;
        [SerializeField] private DragSwitchEvent onSwitchEvent;

        [Serializable]
        public class DragSwitchEvent: UnityEvent<bool> { }

        private UIDragCapture m_dragCapture;

        private float _lastPos;
        private float _deltaAngle;
        private Vector3 _startAngle;
        /// <summary>
        /// Serialized so the angle shows in the Inspector; lenToAngle reads it as the previous
        /// angle.
        /// </summary>
        [SerializeField] private Vector3 _curAngle;

        void Awake()
        {
            if (target == null)
            {
                PrettyLog.Warn("No Target Found For DragSwitch, Will Disable Self !");
                enabled = false;
                return;
            }

            // Reuses a capture component already on the target or adds one.
            m_dragCapture = target.GetComponent<UIDragCapture>();
            if (m_dragCapture == null)
            {
                m_dragCapture = target.gameObject.AddComponent<UIDragCapture>();
            }

            m_dragCapture.DragEvent.AddListener(OnDrag);
            RotateTo(target.localEulerAngles);
        }

        void OnDrag(DragEventArgs args)
        {
            if (args.Type == DragType.Draging)
            {
                // The pixel delta is scaled before conversion: with sensitivity 10, a 2-pixel move
                // feeds 20 into lenToAngle.
                _curAngle.x = lenToAngle(args.EventData.delta.y * dragSensitivity);
                RotateTo(_curAngle);
                // The threshold is measured from the angle recorded at drag start, not from the
                // range limits.
                if (Mathf.Abs(_curAngle.x - _startAngle.x) >= switchThreshold)
                {
                    InvokeSwitchEvent();
                    if (autoBounceBack)
                    {
                        // HACK: hijack DragEvent to reset target related Unity.EventSystem data
                        RotateTo(_startAngle, true);
                        // Clearing pointerDrag stops the EventSystem from sending further drag
                        // events for this gesture, so no Stop arrives to start a second bounce.
                        args.EventData.pointerDrag = null;
                    }
                }
                return;
            }

            if (args.Type == DragType.Start)
            {
                _startAngle = target.localEulerAngles;
                _curAngle = _startAngle;
                return;
            }

            if (args.Type == DragType.Stop)
            {
                RotateTo(_startAngle, true);
            }
        }

        void RotateTo(Vector3 angle, bool anim = false)
        {
            if (!anim)
            {
                target.localRotation = Quaternion.Euler(
                    Mathf.Clamp(angle.x, rotateRange.Min, rotateRange.Max),
                    angle.y,
                    angle.z
                );
                return;
            }

            target.DOLocalRotate(angle, bounceTime).SetEase(Ease.OutQuad);
        }

        float lenToAngle(float len)
        {
            // Treats the angle as a point on a circle of rotateRadius. With radius 100 and a
            // current angle of 90, the cosine term is 0, so a length of 20 gives 0.2 and a new
            // angle of acos(0.2), about 78.5 degrees.
            float cos = (Mathf.Cos(_curAngle.x * Mathf.Deg2Rad) * rotateRadius + len) / rotateRadius;
            if (float.IsNaN(cos))
            {
                // A NaN ratio, as with a zero radius and zero length, leaves the angle unchanged.
                return _curAngle.x;
            }
            // Out-of-range ratios are clamped, so the result always lies between 0 and 180
            // degrees.
            return Mathf.Acos(Mathf.Clamp(cos, -1f, 1f)) * Mathf.Rad2Deg;
        }

        void InvokeSwitchEvent()
        {
            if (onSwitchEvent != null)
            {
                // True when the angle is within switchThreshold of the range maximum: with max 180
                // and threshold 170, an angle of 15 gives true and 5 gives false.
                var on = Mathf.Abs(rotateRange.Max - _curAngle.x) < switchThreshold;
                onSwitchEvent.Invoke(on);
            }
        }
    }
}
