/*
 * Picks and implements single-pointer selection input, giving a phase and position from mouse
 * button 0 or from one chosen touch. Create returns the mouse version on PC, switching on
 * touch-to-mouse simulation. It returns multi-touch when touch is supported and either multi-touch
 * is on or simulation is off. Otherwise it returns the mouse version. The touch version is a
 * struct returned as ISelectStatus, so its state lives in that boxed copy. UpdateStatus must run
 * each frame before the getters.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Components.WorldInput
{
    public static class SelectStatus {

        public static ISelectStatus Create()
        {
            if(FeatureConfig.IsPC)
            {
                Input.simulateMouseWithTouches = true;
                return new MouseSelectStatus();
            }
            
            if (Input.touchSupported)
            {
                if(Input.multiTouchEnabled ||
                   !Input.simulateMouseWithTouches)
                    return new MultiTouchSelectStatus();
            }
            return new MouseSelectStatus();
        }

        public struct MouseSelectStatus : ISelectStatus {
            public void UpdateStatus()
            {
            }

            public SelectPhase GetSelectPhase()
            {
                // The press frame also counts as held, so Begin has to be checked before
                // Selecting.
                if (Input.GetMouseButtonDown(0))
                    return SelectPhase.Begin;
                if (Input.GetMouseButton(0))
                    return SelectPhase.Selecting;
                if (Input.GetMouseButtonUp(0))
                    return SelectPhase.End;

                return SelectPhase.Null;
            }

            public Vector3 GetSelectPosition()
            {
                return Input.mousePosition;
            }
        }

        public struct MultiTouchSelectStatus : ISelectStatus
        {
            private int[] curFingerIds;
            private Touch activeTouch;

            public void UpdateStatus()
            {
                int touchCount = Input.touchCount;
                // With no touches the id list is cleared, so GetSelectPhase reports Null.
                if (touchCount == 0)
                {
                    curFingerIds = null;
                    return;
                }
                GetSelectPhase();

                var oldFingerIds = curFingerIds;
                curFingerIds = new int[touchCount];
                var hasNewUpdated = false;
                var hasFoundActiveTouch = false;
                // Walks touches from the last one. The first finger not seen last frame becomes
                // active. If there is none, the previous active finger is kept while it is still
                // down, else index 0. Example: old {3}, active 3, now [3,5] makes 5 active. Old
                // {3,5}, active 5, now [3] makes 3 active.
                for (var i = touchCount - 1; i >= 0; --i)
                {
                    var touch = Input.GetTouch(i);
                    curFingerIds[i] = touch.fingerId;

                    var isActiveTouchID = false;
                    if (!hasNewUpdated)
                    {
                        hasNewUpdated = oldFingerIds.IsNullOrEmpty() || !oldFingerIds.Contains(touch.fingerId);
                        isActiveTouchID = hasNewUpdated;

                        if (!isActiveTouchID && !hasFoundActiveTouch)
                        {
                            hasFoundActiveTouch = activeTouch.fingerId == touch.fingerId;
                            isActiveTouchID = hasFoundActiveTouch || i ==0;
                        }
                    }

                    if (isActiveTouchID)
                    {
                        activeTouch = touch;
                    }
                }
            }

            public SelectPhase GetSelectPhase()
            {
                if (curFingerIds.IsNullOrEmpty())
                    return SelectPhase.Null;

                // The phase always comes from the single active touch, whatever the other fingers
                // are doing.
                switch (activeTouch.phase)
                {
                    case TouchPhase.Began:
                        return SelectPhase.Begin;
                    case TouchPhase.Moved:
                    case TouchPhase.Stationary:
                        return SelectPhase.Selecting;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        return SelectPhase.End;
                    default:
                        return SelectPhase.Null;
                }
            }

            public Vector3 GetSelectPosition()
            {
                return activeTouch.position;
            }
        }
    }
}
