/*
 * Routes pointer input to listeners registered under physics layer names. Each frame, UpdateLoop
 * reads the pointer phase from selectStatus: it starts drags on press, feeds movement to active
 * drags, and on release stops drags and then, if none consumed the release, dispatches clicks.
 * Listeners are found by raycasting from CameraManager.main against the layer they registered
 * under, and the first listener returning true ends dispatch. Init must run before UpdateLoop,
 * since selectStatus is only created there. Whether the pointer is over UI is passed along to
 * listeners rather than blocking them.
 */
using Components.Cam;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Components.WorldInput
{
    public class WorldSelector
    {
        /// <summary>
        /// Keys are layer names later turned into raycast masks; one layer can hold several
        /// listeners.
        /// </summary>
        private MultiHashMap<string, IClickListener> clickListeners = new MultiHashMap<string, IClickListener>();
        private MultiHashMap<string, IDragListener> dragListeners = new MultiHashMap<string, IDragListener>();
        public ISelectStatus selectStatus { get; private set; }

        #region 对外接口

        /// <summary>
        /// An object implementing both interfaces is added to both maps under the same layer.
        /// </summary>
        public void RegisterLayer(string layerName, object listener)
        {
            if (listener is IClickListener)
            {
                clickListeners.Add(layerName, listener as IClickListener);
            }
            if (listener is IDragListener)
            {
                dragListeners.Add(layerName, listener as IDragListener);
            }
        }

        public void UnregisterLayer(string layerName, object listener)
        {
            if (listener is IClickListener)
            {
                clickListeners.Remove(layerName, listener as IClickListener);
            }
            if (listener is IDragListener)
            {
                dragListeners.Remove(layerName, listener as IDragListener);
            }
        }

        public void Init()
        {
            selectStatus = SelectStatus.Create();
        }

        public void UpdateLoop()
        {
            // With no listeners at all, the pointer status is not even updated.
            if (clickListeners.IsEmpty && dragListeners.IsEmpty) { return; }

            bool dragCheck = false, clickCheck = false;            // 1. 参数准备
            selectStatus.UpdateStatus();
            var selectPos = selectStatus.GetSelectPosition();
            // A pointer dragged off the screen reports coordinates far outside it, so that frame
            // is ignored, except that a release there still stops active drags.
            var isOffScreen = selectPos.x < 0 || selectPos.x > Screen.width ||
                selectPos.y < 0 || selectPos.y > Screen.height;
            if (isOffScreen && selectStatus.GetSelectPhase() != SelectPhase.End)
            {    // 拖到了手机屏幕外移除的是手机上不存在的点，点参数的x  y非常大或者非常小。
                return;
            }
            switch (selectStatus.GetSelectPhase())
            {
                case SelectPhase.Begin:
                    // A press with no drag listeners does nothing; clicks are only detected on
                    // release.
                    if (dragListeners.IsEmpty) { return; }  // 不存在拖拽监听，则不需要拖拽检测
                    dragCheck = true;
                    break;
                case SelectPhase.Selecting:
                    var isOverUI = EventSystem.current
                        && IsPointerOverUIObject(EventSystem.current, selectPos.ToVector2());

                    foreach (var layer in dragListeners)
                    {
                        foreach (var drag in layer.Value)
                        {
                            if (!drag.IsDragging) { continue; }
                            // A nonzero LayerMaskOnDragging makes each move depend on a hit
                            // against that mask and skips the call on a miss; zero forwards every
                            // move with an empty RaycastHit.
                            if (drag.LayerMaskOnDragging != 0)
                            {
                                RaycastHit hit;
                                if (CheckHit(selectPos, CameraManager.main, drag.LayerMaskOnDragging, out hit))
                                {
                                    drag.DoDragging(selectPos, hit, isOverUI);
                                }
                            }
                            else
                            {
                                drag.DoDragging(selectPos, new RaycastHit(), isOverUI);
                            }
                        }
                    }
                    // Movement never reaches the drag-start or click checks below.
                    return;
                case SelectPhase.End:
                    clickCheck = true;
                    foreach (var layer in dragListeners)
                    {
                        foreach (var drag in layer.Value)
                        {
                            if (!drag.IsDragging) { continue; }
                            var isDragStopped = drag.StopDrag(selectPos);
                            // If any drag reports that it stopped, clickCheck becomes false, so
                            // the release that ends a drag is not also a click; every active drag
                            // is still stopped.
                            clickCheck = clickCheck && !isDragStopped;
                        }
                    }
                    // Off-screen releases stop drags but never produce clicks.
                    if (isOffScreen) { return; }
                    break;
                default:
                    return;
            }
            if (!dragCheck && !clickCheck) { return; }  //没有点击、拖拽监听，则不检测
            var cam = CameraManager.main;
            // Dispatch needs an enabled main camera; without one, drag starts and clicks are
            // skipped, though a release has already stopped active drags.
            if (cam == null || !cam.enabled)
                return;
            bool isOverUIObj = EventSystem.current
                    && IsPointerOverUIObject(EventSystem.current, selectPos.ToVector2());

            // 2. 点击检测
            if (dragCheck)
            {
                foreach (var kvp in dragListeners)
                {
                    RaycastHit hit;
                    // Layers are tried in the map's enumeration order; on a hit, the layer's
                    // listeners are asked in turn, and the first StartDrag returning true ends the
                    // search across all layers.
                    if (CheckHit(selectPos, cam, kvp.Key, out hit))
                    {
                        var msgHandled = false;
                        foreach (var h in kvp.Value)
                        {
                            try
                            {
                                msgHandled = h.StartDrag(selectPos, cam, hit, isOverUIObj);
                            }
                            catch (Exception e)
                            {
                                // A throwing listener counts as not handled, because msgHandled
                                // keeps the false it held before the call.
                                DebugWrapper.LogErrorFormat("dragHit Exception: {0}. {1}", e.Message, e.StackTrace);
                            }
                            if (msgHandled) { break; }
                        }
                        if (msgHandled) { break; }
                    }
                }
            }
            if (clickCheck)
            {
                foreach (var kvp in clickListeners)
                {
                    RaycastHit hit;
                    // Unlike drags, each click listener is called even when its layer's raycast
                    // misses, with checkResult false, so it can react to clicks elsewhere.
                    var checkResult = CheckHit(selectPos, cam, kvp.Key, out hit);
                    var msgHandled = false;
                    foreach (var h in kvp.Value)
                    {
                        try
                        {
                            msgHandled = h.OnClick(checkResult, hit, isOverUIObj);
                        }
                        catch (Exception e)
                        {
                            DebugWrapper.LogErrorFormat("clickHit Exception: {0}. {1}", e.Message, e.StackTrace);
                        }
                        if (msgHandled) { break; }
                    }
                    if (msgHandled)
                    {
                        return;
                    }
                }
            }
        }
        #endregion

        bool CheckHit(Vector3 screenPos, Camera cam, int layerMask, out RaycastHit hit)
        {
            // Rays reach at most 1000 world units along the camera ray through the screen point.
            return Physics.Raycast(cam.ScreenPointToRay(screenPos), out hit, 1000.0f, layerMask);
        }

        bool CheckHit(Vector3 screenPos, Camera cam, string layerName, out RaycastHit hit)
        {
            return CheckHit(screenPos, cam, LayerMask.GetMask(layerName), out hit);
        }




        bool IsPointerOverUIObject(EventSystem eventSystem, Vector3 screenPos)
        {
            // In the editor and on non-mobile platforms the EventSystem's own pointer check is
            // used; on mobile, an explicit UI raycast at the position reports any hit.
            if (FeatureConfig.IsInEditor || !FeatureConfig.IsMobile)
            {
                return eventSystem.IsPointerOverGameObject();
            }
            PointerEventData eventData = new PointerEventData(eventSystem);  //实例化点击事件   
            eventData.position = screenPos;
            List<RaycastResult> raycastResultList = new List<RaycastResult>(); //射线投射结果 
            eventSystem.RaycastAll(eventData, raycastResultList);  //射线检测  投射 获得结果
            return raycastResultList.Count > 0;  // 判断是否有UI物体
        }

    }
}
