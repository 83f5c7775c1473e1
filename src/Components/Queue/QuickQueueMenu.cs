/*
 * Lays out the quick queue layers, decides whether the menu may show, and coordinates which queue
 * machine may act. LayoutLayers sizes each layer from its content height and sets
 * isAnyMachineAvailable, whose setter recomputes visibility and notifies bound listeners. In play
 * mode the menu is active only while a machine is available and the menu is expanded. Layers
 * report status changes through OnLayerInteractableChanged, which records the queueing machine in
 * the static ActiveQueueMachine and locks or unlocks the other layers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Components.Queue;
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using Components.RoomEntrance;
using UnityEngine.EventSystems;
using Generic;

namespace Components.Queue
{
    [ExecuteInEditMode]
    public class QuickQueueMenu : UIBehaviour
    {
        // I'll put it here, since this class and it's children are the main controller for generals.
        public static QueueMachineView ActiveQueueMachine { get; private set; }

        public float topPadding = 205;

        /// <summary>
        /// Starts dirty so the first Update lays out the layers.
        /// </summary>
        bool _isLayoutDirty = true;

        public bool isAnyMachineAvailable
        {
            get => _isAnyMachineAvailable;
            // Visibility and listeners are refreshed on every assignment, even when the value is
            // unchanged.
            private set
            {
                _isAnyMachineAvailable = value;
                Log($"isAnyMachineAvailable updated ({(_isAnyMachineAvailable ? UIUtils.WrapColor("yes", Color.green) : UIUtils.WrapColor("no", Color.red))})");
                UpdateVisible();
                _onAvailabilityChanged?.Invoke(_isAnyMachineAvailable);
            }
        }
        bool _isAnyMachineAvailable = false;
        Action<bool> _onAvailabilityChanged;

        public bool isExpanded
        {
            get => _isExpanded;
            private set
            {
                _isExpanded = value;
                UpdateVisible();
            }
        }
        bool _isExpanded = false;

        #region interface
        public void ToggleVisible()
        {
            isExpanded = !isExpanded;
        }

        public void Expand()
        {
            isExpanded = true;
        }

        public void Collapse()
        {
            isExpanded = false;
        }

        void UpdateVisible()
        {
            // In edit mode visibility is never touched, so the menu stays as it was placed in the
            // editor.
            if (!Application.isPlaying) return;
            // Once the menu is inactive its Update stops, so later layout arrives only through
            // forced SetLayoutDirty calls.
            gameObject.SetActive(isAnyMachineAvailable && isExpanded);
        }

        public void BindAvailabilityListener(Action<bool> listener)
        {
            if (listener == null) return;

            _onAvailabilityChanged += listener;
            // A new listener gets the current availability at once, then every later change.
            listener(isAnyMachineAvailable);
        }
        #endregion interface

        #region layout

        Dictionary<RoomType, QuickQueueLayer> _layerTypeMap = new Dictionary<RoomType, QuickQueueLayer>();

        /// <summary>
        /// Excludes inactive layers, so those are neither sized nor told about interactability.
        /// </summary>
        public QuickQueueLayer[] layers { get => GetComponentsInChildren<QuickQueueLayer>(); }

        void Update()
        {
            // there're headers/vert layout as child sometimes trigger recalculate rect layout after LayoutLayers,
            // so check is at Update instead of OnRectTransformDimensionsChange
            if (_isLayoutDirty)
                LayoutLayers();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            SetLayoutDirty();
        }

        protected virtual void OnTransformChildrenChanged()
        {
            SetLayoutDirty();
        }

        void LayoutLayers()
        {
            // convenient for interface call before awake. eg. generated from queue model
            if (this.layers == null)
            {
                isAnyMachineAvailable = false;
                Log("No layers");
            }

            var layers = this.layers;
            bool activeFlag = true;
            float prevTotalHeight = 0;
            // Walks the layers from last to first. Each layer's height covers its own content plus
            // every layer after it, and topPadding is added once. With topPadding 205 and content
            // heights 100 then 80, the second layer gets 285 and the first gets 385, all anchored
            // to the top.
            for (int i = layers.Length - 1; i >= 0; --i)
            {
                var layer = layers[i];
                // Reading contentHeight may run that layer's own layout.
                var layerContentHeight = layer.contentHeight;
                if (Mathf.Approximately(layerContentHeight, 0)) continue; // our height is not decided by inactive layers.

                float totalHeight = layerContentHeight + prevTotalHeight;

                if (Mathf.Approximately(prevTotalHeight, 0))
                    totalHeight += topPadding;

                var layerRectTrans = (layer.transform as RectTransform);
                var sizeDelta = new Vector2(layerRectTrans.sizeDelta.x, totalHeight);

                layerRectTrans.pivot = new Vector2(0.5f/*centered horz*/, 1.00f);
                layerRectTrans.anchorMin = new Vector2(.0f, 1.00f);
                layerRectTrans.anchorMax = new Vector2(1.0f, 1.00f);
                layerRectTrans.sizeDelta = sizeDelta;

                prevTotalHeight = totalHeight;
            }

            _isLayoutDirty = false;

            // if total height is zero, then nothing on the panel, hide self.
            if (Mathf.Approximately(prevTotalHeight, 0))
                activeFlag = false;

            // Goes through the setter, so this also updates visibility and notifies listeners.
            isAnyMachineAvailable = activeFlag;
        }

        [ContextMenu("RefreshLayers")]
        public void RefreshLayers()
        {
            LayoutLayers();
        }

        public void SetLayoutDirty(bool forceRelayout = false)
        {
            _isLayoutDirty = true;
            // An inactive menu gets no Update, so a forced request lays out at once.
            if (!isActiveAndEnabled && forceRelayout)
                LayoutLayers();
        }

        public void RegisterMachine(RoomType type, QueueMachineView machine)
        {
            var layer = machine.Layer;
            // A later registration for the same room type replaces the earlier one.
            _layerTypeMap[type] = layer;
        }
        #endregion layout

        #region layer interact

        public void OnLayerInteractableChanged(bool interactable, QuickQueueLayer senderLayer, QueueMachineView senderMachine)
        {
            if (senderMachine != null)
            {
                Log($"Machine {senderMachine.name} is trying to change all layers interactability. (inter)");
                // While one machine is queueing, changes sent by any other machine are ignored.
                if (ActiveQueueMachine != null && senderMachine != ActiveQueueMachine)
                {
                    Log($"Machine {senderMachine.name} is not the active one (inter)");

                    // change from active machine, or active machine failed to cancel when user already click join a start
                    return;
                }
            }

            // When machine M starts queueing, interactable is false and M becomes the active
            // machine; when M leaves the queueing statuses, the slot is cleared.
            ActiveQueueMachine = interactable ? null : senderMachine;

            // senderLayer may be null here, as the loop below allows.
            Log($"Changing other layers' interactability (from '{(senderLayer != null ? senderLayer.name : "null")}', {layers.Length - 1} other layers) (inter)");

            foreach (var layer in layers)
            {
                // The sending layer has already updated its own machines.
                if (senderLayer != null && senderLayer == layer) continue;
                layer.SetLayerInteractable(interactable, senderMachine);
            }
        }
        #endregion layer interact

        #region dev

        /// <summary>
        /// Discards its arguments, so logging here produces no output.
        /// </summary>
        void Log(string format, params object[] args)
        {
        }
        #endregion dev
    }
}
