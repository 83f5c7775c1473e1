/*
 * Shows the winning hand's card groups one at a time on the balance panel. Each group goes into
 * the matching SinglePaiXing slot with a sound, waiting the time that slot reports. The total
 * score is shown after the last group. Clear empties every slot and hides the total.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace PHZ
{
    public class PaiXingMananger : MonoBehaviour
    {
        public Text TotalCount;
        public List<SinglePaiXing> PaiXingList; 
        void Start()
        {
        }
        void Update()
        {
        }
        public void ShowWinHuaYang()
        {

        }

        public void UpdateWinPaiXing(TWinPaiXing data)
        {
            StartCoroutine(playSinglePaiXing(data));
        }

        IEnumerator playSinglePaiXing(TWinPaiXing data)
        {
            // Group i goes into slot i, so PaiXingList needs at least as many slots as there are
            // groups.
            for (int i = 0; i < data.SinglePaiXing.Length; i++)
            {
                PHZAudioSourceMgr.instance().playWinShowHuXi();
                float delaySec = PaiXingList[i].AddCardNos(data.SinglePaiXing[i]);
                // The pause is 0.15 s for a slot with an Animator and 0 otherwise.
                yield return new WaitForSeconds(delaySec);
            }
            TotalCount.text = data.HuXiTotalCount.ToString();
            TotalCount.gameObject.SetActive(true);

        }

        public void Clear()
        {
            foreach (var paiXing in PaiXingList)
            {
                paiXing.Clear();
            }
            TotalCount.gameObject.SetActive(false);
        }
    }
}
