/*
 * Plays fireworks at per-angle anchors, creating one FireworksView per angle index on first use
 * and reusing it afterwards; Clear stops every view created so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components.Cam;
using Cheers;
using Common;
using UnityEngine;

namespace Components.PerspectiveBalance
{
    public class FireworksEffectView : MonoBehaviour
    {
        [Serializable]
        public class FireworksAnchor
        {
            public int angleIdx;

            public Transform anchor;
        }

        public List<FireworksAnchor> fireworksAnchors;

        public FireworksView fireworksViewPrefab;

        private Dictionary<int, FireworksView> angleToViewDict = new Dictionary<int, FireworksView>();

        public void PlayNormalWinFXByAngleIdx(int angleIdx)
        {
            if (!angleToViewDict.ContainsKey(angleIdx))
            {
                // First throws if no anchor is configured for the angle index.
                var viewAnchor = fireworksAnchors.First(x => x.angleIdx == angleIdx).anchor;
                
                var view = Instantiate(fireworksViewPrefab, viewAnchor, false);
                view.gameObject.SetActive(true);
                // New views are cleared before use so both effect objects start inactive and the
                // first show activates them from that state.
                view.Clear();
                angleToViewDict.Add(angleIdx, view);
            }
            
            angleToViewDict[angleIdx].show();
        }

        [ClickMe]
        public void Clear()
        {
            angleToViewDict.Values.ForEach(x => x.Clear());
        }
    }
}
