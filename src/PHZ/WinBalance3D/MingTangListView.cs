/*
 * Reveals the MingTang results one by one as a coroutine. The total with its unit comes next, then
 * the effect and the FenDing mark if set, and last the share button. Clear hides all of it and
 * restores the default spacing, so the next run starts from the same state.
 */
using Components.UIAnimation;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PHZ.WinBalance3D
{
    public class MingTangListView : MonoBehaviour
    {
        public List<MingTangInfoItemView> MingTangList;
        public Text TotalCount;
        public UIAnimationInOutPlaylist TotalCountAnim;
        public GameObject FenDing;
        public Text UnitText;
        public UIAnimationInOutPlaylist UnitTextAnim;
        public GridLayoutGroup gridLayout;
        public UIAnimationInOutPlaylist shareBtnAnim;
        public GameObject effect;
        public float showMingTangItemTime = 0.5f;
        private float defaultGridSpace = 30;
        private float gridSpaceFourItem = 20;
        private float gridSpaceFiveItem = 20;

        public IEnumerator UpdateMingTang(TWinMingTang data, bool isFenDing, int finalTunCount, string unit)
        {
            if (UnitText != null)
            {
                UnitText.text = string.Format("总{0}数", unit);
            }
            // Vertical spacing depends on the entry count: 20 for four or five entries and 30
            // otherwise.
            gridLayout.spacing = defaultGridSpace * Vector2.up;
            if (data.MingTangInfos.Length == 4)
            {
                gridLayout.spacing = gridSpaceFourItem * Vector2.up;
            }
            if (data.MingTangInfos.Length == 5)
            {
                gridLayout.spacing = gridSpaceFiveItem * Vector2.up;
            }
            // MingTangList needs at least as many items as there are entries. Each step waits
            // showMingTangItemTime. With three entries and 0.5, the share button appears 2.5
            // seconds after the start: three entry steps plus two more waits.
            for (int i = 0; i < data.MingTangInfos.Length; i++)
            {
                PHZAudioSourceMgr.instance().playWinMingTang();
                MingTangList[i].UpdateMingTangInfo(data.MingTangInfos[i]);

                yield return new WaitForSeconds(showMingTangItemTime);
            }

            PHZAudioSourceMgr.instance().playWinMingTang();

            UnitText.gameObject.SetActive(true);
            UnitTextAnim.PlayIn();
            yield return new WaitForSeconds(showMingTangItemTime);

            TotalCount.text = finalTunCount.ToString();
            TotalCount.gameObject.SetActive(true);
            TotalCountAnim.PlayIn();
            effect.SetActive(true);
            if (isFenDing)
            {
                FenDing.gameObject.SetActive(true);
            }

            yield return new WaitForSeconds(showMingTangItemTime);
            shareBtnAnim.PlayIn();
        }

        public void Clear()
        {
            foreach (var item in MingTangList)
            {
                item.Clear();
            }
            gridLayout.spacing = defaultGridSpace * Vector2.up;
            UnitText.gameObject.SetActive(false);
            UnitTextAnim.PlayOut();
            TotalCount.gameObject.SetActive(false);
            TotalCountAnim.PlayOut();
            effect.SetActive(false);
            FenDing.gameObject.SetActive(false);
            shareBtnAnim.PlayOut();
        }
    }
}
