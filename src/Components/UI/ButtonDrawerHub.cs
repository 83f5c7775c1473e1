/*
 * Groups several ButtonDrawers so at most one drawer is open, with a shared background `tfBg`
 * shown behind the open one. The array setters hand out data to drawers by position. Awake
 * replaces each drawer's tab click handler with one that closes every other drawer and matches the
 * background to the clicked drawer's state. `onClick` turns each drawer's button index into a
 * (drawer, button) pair.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

namespace Components.UI
{
    public class ButtonDrawerHub : MonoBehaviour
    {
        [SerializeField] ButtonDrawer[] drawers;
        [SerializeField] Transform tfBg;

        public bool show
        {
            set => gameObject.SetActive(value);
        }

        public string[] buttonTabs
        {
            set
            {
                // Uses the shorter of the two lengths, so extra entries on either side are
                // ignored. For example, 3 tabs for 2 drawers sets only the first two.
                int count = Mathf.Min(value.Length, drawers.Length);
                for(int i = 0; i < count; i++)
                {
                    drawers[i].buttonTab = value[i];
                }
            }
        }
        public string[][] buttons
        {
            set
            {
                int count = Mathf.Min(value.Length, drawers.Length);
                for(int i = 0; i < count; i++)
                {
                    drawers[i].buttons = value[i];
                }
            }
        }
        public string[][] pressTips
        {
            set
            {
                int count = Mathf.Min(value.Length, drawers.Length);
                for (int i = 0; i < count; i++)
                {
                    drawers[i].pressTips = value[i];
                }
            }
        }

        /// <summary>
        /// Each drawer applies this to its current buttons, so set it after `buttons` or newly
        /// created buttons stay unwired.
        /// </summary>
        public Action<int, int> onClick
        {
            set
            {
                var onClick = value;
                for(int i = 0; i < drawers.Length; i++)
                {
                    // Copies the loop index so each closure reports its own drawer index.
                    int groupIdx = i;
                    drawers[i].onClickBtn = (int btnIdx) => onClick(groupIdx, btnIdx);
                }
            }
        }

        // ##################private

        private void Awake()
        {
            ConnectDrawerTabs();
        }

        private void ConnectDrawerTabs()
        {
            for (int i = 0; i < drawers.Length; i++)
            {
                int idx = i;
                // The clicked drawer's own visibility is read here, not changed.
                drawers[idx].onClickTab = () =>
                {
                    for(int j=0;j<drawers.Length; j++)
                    {
                        if(j != idx)
                        {
                            drawers[j].ShowDrawer = false;
                        }
                    }

                    bool show = drawers[idx].ShowDrawer;
                    if(show)
                    {
                        // The background goes to the end of its sibling list first and the drawer
                        // after it, so within a shared parent the drawer is drawn above the
                        // background.
                        tfBg.SetAsLastSibling();
                        drawers[idx].transform.SetAsLastSibling();
                    }
                    tfBg.gameObject.SetActive(show);
                };
            }
        }

        /// <summary>
        /// Closes every drawer and hides the background, whatever state they were in.
        /// </summary>
        public void HideDrawers()
        {
            for (int j = 0; j < drawers.Length; j++)
            {
                drawers[j].ShowDrawer = false;
            }
            tfBg.gameObject.SetActive(false);
        }
    }
}
