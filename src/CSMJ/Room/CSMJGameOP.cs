/*
 * Adds a piao button and a no-piao button to the base operation bar. The piao button's transform
 * is exposed to callers, and both buttons are shown or hidden through the base ToggleComp.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace CSMJ.Room
{
    // ST- 四川麻将中操作栏上的按钮
    public class CSMJGameOP : Mahjong.GameOP
    {
        [SerializeField]
        private Transform _btnPiao;

        [SerializeField]
        private Button _btnBuPiao;

        public Transform PiaoButton
        {
            get {return _btnPiao; }
        }
        
        public void TogglePiao(bool isOn)
        {
            this.ToggleComp(this._btnPiao, isOn);
        }

        public void ToggleBuPiao(bool isOn)
        {
            this.ToggleComp(this._btnBuPiao, isOn);
        }
    }
}
