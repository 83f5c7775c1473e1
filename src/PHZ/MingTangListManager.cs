/*
 * Plays the win-pattern list on the winner's balance panel. PlayMingTang fills one
 * SingleMingTangInfo slot per pattern with a sound, waiting the delay each slot returns. It then
 * shows the final total and, if the result is capped, the cap marker after 0.333 s. Clear hides
 * everything again; playback only turns elements on, so Clear is needed before reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace PHZ
{
    public class MingTangListManager : MonoBehaviour
    {
        public TunShuInfo TunShuInfo;
        public List<SingleMingTangInfo> MingTangList;
        public Text TotalCount;
        public GameObject FenDing;
        public Text UnitText;

        public void UpdateTunCount(int tunCount, string unit, bool isZiMo)
        {
            this.TunShuInfo.UpdateTunCount(tunCount, unit, isZiMo);
        }

        public void UpdateMingTang(TWinMingTang data,  bool isFenDing, int finalTunCount, string unit)
        {
            StartCoroutine(PlayMingTang(data, isFenDing, finalTunCount, unit));
        }

        IEnumerator PlayMingTang(TWinMingTang data, bool isFenDing, int finalTunCount, string unit)
        {
            if (UnitText != null)
            {
                // Both placeholders take the same unit string.
                UnitText.text = string.Format("总{0}数:          {0}", unit);
            }
            // Slot i shows pattern i, so MingTangList needs at least as many entries as there are
            // patterns.
            for (int i = 0; i < data.MingTangInfos.Length; i++)
            {
                PHZAudioSourceMgr.instance().playWinMingTang();
                // A slot whose sprite is not found returns 0, so the next pattern follows with no
                // pause.
                float delaySec = MingTangList[i].UpdateMingTangInfo(data.MingTangInfos[i]);
                yield return new WaitForSeconds(delaySec);
            }
            PHZAudioSourceMgr.instance().playWinMingTang();
            TotalCount.text = finalTunCount.ToString();
            TotalCount.gameObject.SetActive(true);
            if (isFenDing)
            {
                yield return new WaitForSeconds(0.333f);
                FenDing.gameObject.SetActive(true);
            }
        }

        public void Clear()
        {
            foreach (var mingTang in MingTangList)
            {
                mingTang.gameObject.SetActive(false);
            }
            TotalCount.gameObject.SetActive(false);
            FenDing.gameObject.SetActive(false);
            TunShuInfo.Clear();
        }

    }
}
