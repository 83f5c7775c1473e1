/*
 * Hides 3D content that would spill out of a scroll view. On each scroll change the viewport's
 * world-space rectangle is recomputed. For each registered mask whose object is active, its 3D
 * objects show only when its uiArea lies wholly inside the viewport; inactive masks keep their
 * state.
 */
using System.Collections.Generic;
using Cheers;
using UnityEngine;
using UnityEngine.UI;

namespace Components.UI
{
    public class ScrollRectContainer : MonoBehaviour
    {
        [SerializeField] ScrollRect scrollRect;
        [SerializeField] List<ScrollRect3DMask> mask3Ds;
        [SerializeField] bool isInvertCanvas;

        private void Awake()
        {
            this.scrollRect.onValueChanged.AddListener((x) => OnScroll());
        }

        private void OnScroll()
        {
            Update3DMasks();
        }

        private Rect GetWordSpaceRect(RectTransform rectTrans)
        {
            var corners = new Vector3[4];
            rectTrans.GetWorldCorners(corners);

            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so this picks
            // the bottom-right corner instead of bottom-left as the Rect's position.
            var cornerIndex = isInvertCanvas ? 3 : 0;
            var position = corners[cornerIndex];

            // Width and height come from corner distances, taken as absolute values so they stay
            // positive.
            var size = new Vector2(Mathf.Abs(corners[0].x - corners[3].x), Mathf.Abs(corners[0].y - corners[1].y));
            return new Rect(position, size);
        }

        public void AddScrollRect3DMask(ScrollRect3DMask mask3D)
        {
            if (mask3Ds == null) mask3Ds = new List<ScrollRect3DMask>();
            mask3Ds.Add(mask3D);
        }

        [ClickMe]
        public void Update3DMasks()
        {
            var viewportRect = this.GetWordSpaceRect(this.scrollRect.viewport);
            this.mask3Ds?.ForEach(mask3D =>
            {
                if (mask3D.gameObject.activeInHierarchy)
                {
                    var maskRect = GetWordSpaceRect(mask3D.uiArea);
                    var isNesteadIn = this.IsNestedIn(maskRect, viewportRect);
                    mask3D.Toggle(isNesteadIn);
                }
            });
        }

        private bool IsNestedIn(Rect subRect, Rect parentRect)
        {
            // Edges are inclusive; any partial overlap counts as outside and hides the 3D objects.
            var isXNestedIn = subRect.xMin >= parentRect.xMin && subRect.xMax <= parentRect.xMax;
            var isYNestedIn = subRect.yMin >= parentRect.yMin && subRect.yMax <= parentRect.yMax;

            return isXNestedIn && isYNestedIn;
        }
    }
}
