/*
 * Switches two object groups in opposite directions on a balance event: entering hides the first
 * group and shows the second, and leaving reverses that.
 */
using UnityEngine;

namespace Components.ServerEvent
{
    public class BalancePlayerViewSwitcher : MonoBehaviour
    {
    
        [SerializeField]
        private GameObject[] viewsHideInBalance;
    
        [SerializeField]
        private GameObject[] viewsShowInBalance;
    
        public void OnBalanceEvent(bool isEnterBalance)
        {
            viewsHideInBalance.ForEach(
                v => v.SetActive(!isEnterBalance)
    
            );
    
            viewsShowInBalance.ForEach(
                v => v.SetActive(isEnterBalance)
            );
        }
    }
}
