/*
 * Shows a row of scores on number views, each optionally mirrored by a shadow view at the same
 * index, and toggles the whole board through goActive.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using Common.UI;

namespace Components.UI
{
    public class ScoreboardView : MonoBehaviour
    {
        //------------------ FIELDS ------------------
        #region FIELDS

        [SerializeField] private NumberView[] vScores;
        [SerializeField] private NumberView[] vScoreShadows;
        [SerializeField] private GameObject goActive;
        #endregion

        #region COMMON_METHODS

        public void Show(bool show)
        {
            goActive.SetActive(show);
        }

        public void Show(int[] scores)
        {
            // Widens the ints to long and reuses the long overload.
            Show(Array.ConvertAll(scores, s => (long)s));
        }

        //显示分数板 score 传入分数
        public void Show(long[] scores)
        {
            Show(true);
            // Extra scores are dropped, and views past count keep their previous values because
            // only the first count are touched.
            int count = Mathf.Min(scores.Length, vScores.Length); // 不能超过视图上的数量
            for (int i = 0; i < count; i++)
            {
                vScores[i].Show(scores[i]);
                if (i < vScoreShadows.Length)
                {
                    vScoreShadows[i].Show(scores[i]);
                }
            }
        }

        public void Clear()
        {
            for (int i = 0; i < vScores.Length; i++)
            {
                // Walks every score view, not just those last shown.
                vScores[i].Clear();
                if (i < vScoreShadows.Length)
                {
                    vScoreShadows[i].Clear();
                }
            }
        }

        public void SetColor(int index, Color[] colors)
        {
            // Only the main view is recolored; the shadow keeps its colors.
            vScores[index].SetColor(colors);
        }

        public void SetFontSize(int index, int size)
        {
            vScores[index].text.fontSize = size;
            // The shadow's font is kept 5 larger than the main score's.
            vScoreShadows[index].text.fontSize = size + 5;
        }
        #endregion
    }
}
