/*
 * Stacks a layer's queue machine views from the bottom up, caches the resulting content height,
 * and switches the layer off when no active machine gives it height. Layout runs from Update once
 * child or size changes mark it dirty, or at once when forced on an inactive layer; afterwards the
 * layer asks the parent QuickQueueMenu to lay out its layers again. It also spreads
 * interactability: when a machine reaches Queuing or a later status, the layer's other machines
 * are disabled, and the menu may disable other layers too.
 */
using System.Linq;
using Generic;
using Generic.StateMachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Components.Queue
{
    [ExecuteInEditMode]
    public class QuickQueueLayer : UIBehaviour
    {
        public float verticalSpacing = 5;
        public RectOffset padding;

        bool _prevFrameActive = false;
        bool _isLayoutDirty = false;

        /// <summary>
        /// Looked up on every access and includes inactive machines, so each use walks the children
        /// again.
        /// </summary>
        QueueMachineView[] Machines { get => GetComponentsInChildren<QueueMachineView>(true); }
        QuickQueueMenu ParentMenu { get => transform.parent == null ? null : transform.parent.GetComponent<QuickQueueMenu>(); }

        #region interface
        public void AddMachine(QueueMachineView machine)
        {
            Log($"machine added: {machine.name}");
            // Reparenting fires OnTransformChildrenChanged, which marks the layout dirty.
            machine.transform.SetParent(transform, worldPositionStays: false);
        }

        public void RemoveMachine(QueueMachineView machine)
        {
            if (machine.transform.parent != transform)
            {
                DebugWrapper.LogErrorFormat("[quickqueue] Failed to remove: Machine '{0}' is not in layer '{1}'",
                    machine.name,
                    name
                );
                return;
            }
            // Destroy takes effect at the end of the frame, so Machines still lists the machine
            // until then.
            Destroy(machine.gameObject);
        }

        public void ClearMachines()
        {
            foreach (var machine in Machines)
                Destroy(machine.gameObject);
        }

        /// <summary>
        /// Returns null when no machine has the id.
        /// </summary>
        public QueueMachineView FindMachineById(string id)
            => Machines.FirstOrDefault(m => m.id == id);

        public void OnMachineStatusChanged(Status status, QueueMachineView machine)
        {
            // Relies on enum order: statuses declared before Queuing leave the other machines
            // usable, while Queuing and later statuses lock them.
            var interactable = status < Status.Queuing;
            Log($"Machine {machine.name}'s status is now {status} (inter)");

            SetLayerInteractable(interactable, machine);
            if (ParentMenu != null)
            {
                Log($"Telling parent to change machines's interactable: {interactable} (inter)");
                ParentMenu.OnLayerInteractableChanged(interactable, this, machine);
            }
        }

        public void SetLayerInteractable(bool interactable, QueueMachineView senderMachine)
        {
            foreach (var machine in Machines)
            {
                // The sender keeps whatever state it set for itself.
                if (senderMachine != null && senderMachine == machine) continue;

                machine.interactable = interactable;
            }
        }
        #endregion interface

        #region layout
        /// <summary>
        /// public for menu to modify layout of each layer
        /// </summary>
        public float contentHeight
        {
            // A cached height of 0 triggers a fresh layout, which switches the layer back on if it
            // holds active machines; a layer that stays inactive afterwards reports 0.
            get
            {
                // should never calcauate 0 -> calculated = 0 means no valid machines under layer
                if (Mathf.Approximately(_calculatedContentHeight, 0))
                    LayoutMachines();

                // layer not active, we don't care about it's height.
                if (!gameObject.activeSelf)
                    _calculatedContentHeight = 0;

                return _calculatedContentHeight;
            }
        }

        float _calculatedContentHeight = 0;

        void Update()
        {
            // there're headers/vert layout as child sometimes trigger recalculate rect layout after LayoutLayers,
            // so check is at Update instead of OnRectTransformDimensionsChange
            if (_isLayoutDirty)
                LayoutMachines();
        }

        protected override void OnEnable()
        {
            Log("is <color=lime>enabled</color>");
            base.OnEnable();
            NotifyMenuLayoutDirty(true);
        }

        protected override void OnDisable()
        {
            Log("is <color=red>disabled</color>");
            base.OnDisable();
            NotifyMenuLayoutDirty(false);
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

        /// <summary>
        /// Places machines from the last child upward. Each is top-pivoted and anchored to the
        /// layer's bottom, so anchoredPosition.y is its top edge. With padding.bottom 10, spacing 5
        /// and heights 100 then 80, the 80 machine spans 10 to 90 and the 100 machine spans 95 to
        /// 195, giving a content height of 195 plus padding.top.
        /// </summary>
        void LayoutMachines()
        {
            bool activeFlag = true;

            var machines = Machines.Where(m => m.gameObject.activeSelf).ToArray();
            if (machines != null && machines.Length > 0)
            {
                float prevTotalHeight = 0;
                for (int i = machines.Length - 1; i >= 0; --i)
                {
                    var machine = machines[i];
                    var machineRectTrans = machine.transform as RectTransform;
                    if (machineRectTrans.gameObject.activeSelf == false) continue;

                    if (Mathf.Approximately(prevTotalHeight, 0))
                        prevTotalHeight = padding.bottom;

                    float totalHeight = prevTotalHeight + machineRectTrans.rect.height;

                    // Spacing separates a machine from the one below it, so the bottom machine
                    // gets none.
                    if (i < machines.Length - 1)
                        totalHeight += verticalSpacing;

                    machineRectTrans.pivot = new Vector2(0.5f/*centered horz*/, 1.00f);
                    machineRectTrans.anchorMin = new Vector2(0, 0.0f);
                    machineRectTrans.anchorMax = new Vector2(1, 0.0f);
                    machineRectTrans.anchoredPosition = new Vector2(0, totalHeight);

                    prevTotalHeight = totalHeight;
                }
                _calculatedContentHeight = Mathf.Approximately(prevTotalHeight, 0) ? 0 : (prevTotalHeight + padding.top);
            }
            else
            {
                _calculatedContentHeight = 0;
            }

            _isLayoutDirty = false;

            if (Mathf.Approximately(_calculatedContentHeight, 0))
                activeFlag = false;

            // Switching off fires OnDisable, which also notifies the menu.
            gameObject.SetActive(activeFlag);
            Log("is {0}", gameObject.activeSelf ? UIUtils.WrapColor("on", Color.green) : UIUtils.WrapColor("off", Color.red));

            // Forced so that the menu lays out again even when it is inactive itself.
            NotifyMenuLayoutDirty(true);
        }

        void NotifyMenuLayoutDirty(bool forceRelayout = false)
        {
            // used for force update self height if machine changed, then we actual need to refresh parent's layout
            if (ParentMenu == null) return;
            ParentMenu.SetLayoutDirty(forceRelayout);
        }

        /// <summary>
        /// Active layers wait for Update. An inactive layer, where Update does not run, lays out at
        /// once, but only when forced.
        /// </summary>
        public void SetLayoutDirty(bool forceRelayout = false)
        {
            _isLayoutDirty = true;
            if (!isActiveAndEnabled && forceRelayout)
                LayoutMachines();
        }
        #endregion layout

        #region dev

        /// <summary>
        /// Discards its arguments, so every Log call in this class produces no output.
        /// </summary>
        void Log(string format, params object[] args)
        {
        }
        #endregion dev
    }
}
