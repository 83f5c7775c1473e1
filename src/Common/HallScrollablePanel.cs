/*
 * Slides this panel so that a chosen child "stop" lands where the panel itself sat at startup. On
 * Start it optionally lays the stops out in a row or column. It then records, for each stop, the
 * panel position that brings that stop to the panel's starting point. Finally it jumps without
 * animation to StartStopIndex. ScrollTo then tweens the panel to one of those recorded positions
 * with DOTween.
 */
using DG.Tweening;
using UnityEngine;

namespace Common
{
    public class HallScrollablePanel : MonoBehaviour
    {
        public int StartStopIndex;
        public float ScrollDuration = 1f;
        public AutoLayoutOrientation autoLayout = AutoLayoutOrientation.Horizontal;
        public Transform[] ScrollingStops;

        private Vector3[] stopPositions;

        public enum AutoLayoutOrientation
        {
            None,
            Horizontal,
            Vertical,
        }

        void Start() {
            // Layout must run before positions are captured, or the recorded stops would reflect
            // the unarranged children.
            AutoLayout();
            stopPositions = new Vector3[ScrollingStops.Length];
            for (var i = 0; i < stopPositions.Length; i++)
            {
                // Mirrors the stop around the panel's start: panel at (0,0) and stop at (500,0)
                // gives (-500,0), and moving the panel there puts that stop at (0,0).
                stopPositions[i] = transform.position - (ScrollingStops[i].position - transform.position);
            }
            ScrollTo(StartStopIndex, false);
        }

        public void ScrollTo(int stopIndex, bool isAnim = true)
        {
            // An out-of-range index only logs an error and leaves the panel where it is.
            if(stopIndex < 0 || stopIndex >= ScrollingStops.Length)
            {
                DebugWrapper.LogErrorFormat("Invalid scrolling stopIndex: {0}", stopIndex);
                return;
            }
            var pos = stopPositions[stopIndex];
            // With isAnim false the duration is 0, so the panel moves at once, as Start relies on.
            this.transform.DOMove(pos, isAnim ? ScrollDuration : 0f).SetEase(Ease.InOutCubic);
        }

        void AutoLayout() {
            if(autoLayout == AutoLayoutOrientation.None) return;
            RectTransform prevPanel = null;
            foreach(var panel in ScrollingStops) {
                // Stops are treated as RectTransforms here; the first one keeps its own
                // anchoredPosition as the base.
                var rt = panel as RectTransform;
                if(prevPanel != null) {
                    if(autoLayout == AutoLayoutOrientation.Horizontal) {
                        // Each stop after the first is offset one own width from its anchor;
                        // offsets are summed from the previous stop.
                        rt.anchoredPosition = prevPanel.anchoredPosition + Vector2.right * rt.rect.width;
                    } else if(autoLayout == AutoLayoutOrientation.Vertical) {
                        // Vertical layout stacks downward, each stop one own height below the
                        // previous.
                        rt.anchoredPosition = prevPanel.anchoredPosition + Vector2.down * rt.rect.height;
                    }
                }
                prevPanel = rt;
            }
        }
    }
}
