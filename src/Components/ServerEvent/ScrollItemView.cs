/*
 * Fills one carousel entry from a ScrollItem: it reparents the item's transform under Root, shows
 * the name, scales Root, wires the click button to the item's onClick and, when an Animator is
 * present, enables it only for items that ask for animation.
 */
using System;
using Components.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Components.ServerEvent
{
    [Serializable]
    public class ScrollItem
    {
        public Transform trans;
        public string name;
        public Action onClick;
        public bool triggerAnim;
    }
    
    public class ScrollItemView : MonoBehaviour
    {
        public FlagView Name;
        public Transform Root;
        public FlagView clickBtn;
        public Animator animator;

        public void UpdateView(ScrollItem item, float scale)
        {
            item.trans.SetParent(Root, false);
            Name.Show(item.name);
            Root.localScale = Vector3.one * scale;
            clickBtn.SetSingleListener(() => { item?.onClick?.Invoke(); });
            if (animator != null)
            {
                animator.enabled = item.triggerAnim;
                if (item.triggerAnim)
                {
                    // Turning the object off and on again restarts the Animator.
                    gameObject.SetActive(false);
                    gameObject.SetActive(true);
                }
            }
        }
    }
}
