/*
 * Listens for drags that start on one named layer and samples the pointer path in fixed pixel
 * steps. Each sample is raycast against the dragging layers, so fast moves still report every
 * object crossed. StartDrag must come first because it stores the start position and camera that
 * DoDragging uses. The listener registers in Start and unregisters in OnDestroy.
 */
using System;
using UnityEngine;

namespace Components.WorldInput
{
    public class DragLineHitListener : MonoBehaviour, IDragListener
    {
        public string startDragLayer;
        public string[] draggingLayers;
        public float precision = 40; //pixel

        public bool banClickOnStop = true;


        public Action<RaycastHit> OnStart;
        public Action<RaycastHit> OnDraging;
        public Action OnStop;

        private Vector3 oldPos;

        public bool IsDragging { get; private set; }

        public int LayerMaskOnDragging { get; private set; }

        void Start()
        {
            App.worldSelector.RegisterLayer(startDragLayer, this);
            LayerMaskOnDragging = LayerMask.GetMask(draggingLayers);

            // Scales the step to screen width against a 1920 base, e.g. 40 px at 960 wide becomes
            // 20.
            precisionForAllResolution = precision * Screen.width / 1920;
        }

        void OnDestroy()
        {
            App.worldSelector.UnregisterLayer(startDragLayer, this);
        }

        private Camera _camera;
        private float precisionForAllResolution;

        public bool StartDrag(Vector3 mousePos, Camera camera, RaycastHit hit, bool isOverUI)
        {
            if (isOverUI)
                return false;

            oldPos = mousePos;
            _camera = camera;
            OnStart?.Invoke(hit);
            IsDragging = true;

            return true;
        }

        public void DoDragging(Vector3 mousePos, RaycastHit hit, bool isOverUI)
        {
            // No samples are taken while over UI or when the current hit is empty. oldPos stays
            // put, so the gap is walked later.
            if (isOverUI || hit.collider==null)
                return;
            // Moves oldPos exactly one step toward the pointer until the remaining gap is no
            // longer than one step. The leftover carries into the next call. With step 20 and a 50
            // px move, two samples fire and 10 px stay pending.
            while ((oldPos - mousePos).sqrMagnitude > precisionForAllResolution * precisionForAllResolution)
            {
                oldPos += (mousePos - oldPos).normalized * precisionForAllResolution;
                RaycastHit h;
                if (CheckHit(oldPos, _camera, LayerMaskOnDragging, out h))
                    OnDraging?.Invoke(h);
            }
        }

        private bool CheckHit(Vector3 screenPos, Camera cam, int layerMask, out RaycastHit hit)
        {
            var mouseRay = cam.ScreenPointToRay(screenPos);
            return Physics.Raycast(mouseRay, out hit, 1000, layerMask);
        }

        public bool StopDrag(Vector3 mousePos)
        {
            // The return value tells the caller whether the click on release should be suppressed.
            IsDragging = false;
            OnStop?.Invoke();
            return banClickOnStop;
        }
    }
}
