/*
 * Keeps a static set of enabled HoleImages and counts masking Holes among a transform's ancestors.
 * When a Hole's stencil state changes, NotifyStencilStateChanged calls RecalculateMasking on every
 * registered image with the same StencilId. HoleImage registers in OnEnable and unregisters in
 * OnDisable, so the set holds only currently enabled images.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Components.UI
{
    public class HoleUtilities
    {
        /// <summary>
        /// Static and shared across all scenes; a HashSet keeps each image at most once.
        /// </summary>
        private static HashSet<HoleImage> s_holeImages = new HashSet<HoleImage>();

        public static void NotifyStencilStateChanged(Hole hole)
        {
            foreach (var im in s_holeImages)
            {
                if (im.StencilId == hole.StencilId)
                    im.RecalculateMasking();
            }
        }

        public static void RegisterHole(Hole hole)
        {
        }

        public static void RegisterHoleImage(HoleImage holeImage)
        {
            PrettyLog.Log("RegisterHoleImage: {0}", holeImage.StencilId);

            if (!s_holeImages.Contains(holeImage))
            {
                s_holeImages.Add(holeImage);
            }
        }

        public static void UnregisterHoleImage(HoleImage holeImage)
        {
            PrettyLog.Log("UnregisterHoleImage: {0}", holeImage.StencilId);

            if (s_holeImages.Contains(holeImage))
            {
                s_holeImages.Remove(holeImage);
            }
        }

        /// <summary>
        /// Starts at the parent and walks up, including stopAfter itself, and walks to the root if
        /// stopAfter is not an ancestor. Example: a Hole-masked parent A under an unmasked B, with
        /// stopAfter = B, gives a depth of 1.
        /// </summary>
        public static int GetStencilDepth(Transform transform, Transform stopAfter)
        {
            int depth = 0;

            if (transform == stopAfter)
            {
                return depth;
            }

            var t = transform.parent;

            var tempList = new List<Hole>();

            while (t != null)
            {
                // Reuses one list across ancestors to avoid allocating on each step.
                t.GetComponents(tempList);

                for (int i = 0; i < tempList.Count; i++)
                {
                    if (tempList[i] != null)
                    {
                        if (tempList[i].MaskEnabled() && tempList[i].graphic.IsActive())
                        {
                            depth++;
                            // Each ancestor counts at most once, even if it has several qualifying
                            // Holes.
                            break;
                        }
                    }
                }

                if (t == stopAfter)
                {
                    break;
                }

                t = t.parent;
            }

            return depth;
        }
    }
}
