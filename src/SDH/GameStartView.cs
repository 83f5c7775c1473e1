/*
 * View that, each time its empty model is applied, activates every object in the configured list;
 * nothing in this class deactivates them again.
 */
using UnityEngine;

using Common;
using Components;

namespace SDH
{
    public class GameStartView : ModelingViewInTime<GameStartView.Model>
    {
        // 每一局开始都出现的对象列表 
        [SerializeField] GameObject[] m_ShowObjs;
        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            ShowObjs();
        }

        private void ShowObjs()
        {
            for (int i = 0; i < m_ShowObjs.Length; i++)
                m_ShowObjs[i].SetActive(true);
        }

        public class Model
        {
        }
    }
}
