/*
 * Runs a tab button and a drawer panel of text buttons, and grows the button list by cloning seed
 * buttons. Setting `buttons` reuses the existing ButtonViews and hides spare ones. When more are
 * needed, it creates copies of the seed buttons under the drawer, one row at a time, each row
 * moved by `offset`. A click reports the button's index through `onClickBtn`. Pressing a button
 * shows the shared tip `fvPressTip` with the matching `pressTips` entry, and `pressedIdx` makes
 * sure only the release of that same button hides it.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

namespace Components.UI
{
    public class ButtonDrawer : MonoBehaviour
    {
        /// <summary>
        /// Root object that the `show` setter turns on and off.
        /// </summary>
        [SerializeField] GameObject goActive;
        /// <summary>
        /// Panel that `ShowDrawer` shows and hides; cloned buttons are also parented here.
        /// </summary>
        [SerializeField] Transform goDrawer;
        [SerializeField] ButtonView btnTab;
        /// <summary>
        /// Template buttons that form the first row; their count sets how many columns each row
        /// has.
        /// </summary>
        [SerializeField] ButtonView[] bvSeedButtons;
        /// <summary>
        /// Added once per row index to a clone's anchored position, so row 2 sits two offsets away
        /// from its seed.
        /// </summary>
        [SerializeField] Vector2 offset;
        /// <summary>
        /// Current button list. When it grows, the first entries are taken from bvSeedButtons, so
        /// the list is expected to start with the seeds.
        /// </summary>
        [SerializeField] ButtonView[] bvButtons;
        [SerializeField] FlagView fvPressTip;




        public bool show
        {
            set => goActive.SetActive(value);
        }

        public string buttonTab
        {
            set => btnTab.text = value;
        }

        public Action onClickTab
        {
            set
            {
                // Stores the delegate in a local so the listener calls the value passed to this
                // setter.
                var onClick = value;
                btnTab.onClick.RemoveAllListeners();
                btnTab.onClick.AddListener(() => onClick());
            }
        }

        public void OnClickTab()
        {
            ShowDrawer = !ShowDrawer;
        }

        public bool ShowDrawer
        {
            get { return goDrawer.gameObject.activeSelf; }
            set { goDrawer.gameObject.SetActive(value); }
        }

        /// <summary>
        /// Example with 3 seeds, 3 existing buttons and 7 labels: entries 0–2 are the seeds.
        /// Entries 3–6 are clones: i=3 gives row 1 and column 0, and i=6 gives row 2 and column 0,
        /// so it sits at seed 0's position plus 2×offset.
        /// </summary>
        public string[] buttons
        {
            set
            {
                int numButton = value.Length;
                int numBv = bvButtons.Length;
                if (numBv < numButton)
                {
                    int numSeedButton = bvSeedButtons.Length;
                    ButtonView[] newBvButtons = new ButtonView[numButton];
                    for (int i = 0; i < numButton; i++)
                    {
                        if (i < numSeedButton)
                        {
                            newBvButtons[i] = bvSeedButtons[i];
                        }
                        else if (i < numBv)
                        {
                            newBvButtons[i] = bvButtons[i];
                        }
                        else
                        {
                            int line = i / numSeedButton;
                            int column = i % numSeedButton;
                            // Each new clone has press-tip events wired here. Awake only wires the
                            // buttons that exist at load.
                            ButtonView bv = Instantiate(bvSeedButtons[column]);
                            RectTransform rectTrans = bv.gameObject.transform as RectTransform;
                            rectTrans.SetParent(goDrawer, false);
                            rectTrans.anchoredPosition += offset * line;
                            AddPressEvent(bv, i);
                            newBvButtons[i] = bv;
                        }
                    }
                    bvButtons = newBvButtons;
                }
                else
                {
                    // When the list shrinks, extra buttons are hidden but kept, so a later larger
                    // list can reuse them.
                    for (int i = numButton; i < numBv; i++)
                    {
                        bvButtons[i].show = false;
                    }
                }

                for (int i = 0; i < numButton; i++)
                {
                    // ButtonView.text hides the button again if the label is null or empty.
                    bvButtons[i].show = true;
                    bvButtons[i].text = value[i];
                }
            }
        }
        /// <summary>
        /// Matched to buttons by index. A null array, or an index past its end, means that button
        /// shows no tip.
        /// </summary>
        public string[] pressTips { private get; set; }
        /// <summary>
        /// Captures bvButtons as it is now, so buttons added by a later `buttons` assignment get no
        /// click handler until this is set again.
        /// </summary>
        public Action<int> onClickBtn
        {
            set
            {
                var onClick = value;
                for (int i = 0; i < bvButtons.Length; i++)
                {
                    // Copies the loop index so each closure keeps its own button index.
                    int idx = i;
                    bvButtons[idx].onClick.SetEvent(() => onClick(idx));
                }
            }
        }

        // ################## private 
        private int pressedIdx = -1;

        private void Awake()
        {
            for (int i = 0; i < bvButtons.Length; i++)
            {
                AddPressEvent(bvButtons[i], i);
            }
        }

        private void AddPressEvent(ButtonView btn, int idx)
        {
            btn.onTapEvents.MouseDownEvent.SetEvent(() => ShowPressTip(idx));
            btn.onTapEvents.MouseUpEvent.SetEvent(()=>HidePressTip(idx));
        }

        private void ShowPressTip(int idx)
        {
            // Skips buttons that have no tip entry, leaving pressedIdx unchanged.
            if (pressTips == null || idx >= pressTips.Length)
                return;
            pressedIdx = idx;
            fvPressTip.transform.SetAnchoredPosition(bvButtons[idx].transform.GetAnchoredPosition());
            // Moving the tip to the end of its sibling list draws it above its siblings.
            fvPressTip.transform.SetAsLastSibling();
            fvPressTip.Show(pressTips[idx]);
            fvPressTip.Show(true);
        }

        private void HidePressTip(int idx)
        {
            // A release only hides the tip if that same button opened it. Then pressedIdx goes
            // back to -1, meaning no tip is open.
            if (idx == pressedIdx)
            {
                fvPressTip.Show(false);
                pressedIdx = -1;
            }
        }
    }
}
