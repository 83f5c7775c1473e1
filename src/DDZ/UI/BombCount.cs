/*
 * Shows the bomb count as an animated label. Each update clones one of two hidden templates,
 * writes the count into the clone's Text, and plays it in. Meanwhile the previous clone plays out
 * and is destroyed when its out tween ends. Level 0 selects the first template, and any other
 * level selects the second.
 */
using Components;
using Components.UIAnimation;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DDZ.UI
{
    public class BombCount : UIBehaviour
    {
        [SerializeField]
        private UIAnimationInOutPlaylist _level1FxTemplate;
        [SerializeField]
        private UIAnimationInOutPlaylist _level2FxTemplate;

        private UIAnimationInOutPlaylist _currentFx;
        
       
        protected override void Awake()
        {
            base.Awake();
            // The templates stay hidden, so only their clones are ever seen.
            _level1FxTemplate.gameObject.SetActive(false);
            _level2FxTemplate.gameObject.SetActive(false);
        }

        public void ResetView()
        {
            HideOldFx(_currentFx);
        }

        public void UpdateValue(int count, int level)
        {
            // The old label starts its out animation before the new one is created, so the two
            // animate at the same time.
            HideOldFx(_currentFx);
            var newFx = MakeFx(count, level);
            newFx.gameObject.SetActive(true);
            newFx.PlayIn();
            
            _currentFx = newFx;
        }

        private UIAnimationInOutPlaylist MakeFx(int count, int level)
        {
            // For example, level 0 uses _level1FxTemplate, while levels 1 or 2 both use
            // _level2FxTemplate.
            var template = level == 0 ? _level1FxTemplate : _level2FxTemplate;
            var eFx = Instantiate(template);
            // SetParent with false keeps local values. The next line then copies the template's
            // anchoredPosition so the clone sits where the template is.
            eFx.transform.SetParent(transform, false);
            (eFx.transform as RectTransform).anchoredPosition = (template.transform as RectTransform).anchoredPosition;
            eFx.GetComponent<Text>().text = count.ToString();
            
            return eFx;
        }

        /// <summary>
        /// Destroy waits for the out tween's OnComplete, so the old label finishes animating before
        /// it is removed.
        /// </summary>
        private void HideOldFx(UIAnimationInOutPlaylist fx)
        {
            if (fx != null)
            {
                fx.PlayOut().tween.OnComplete(
                    () => { Destroy(fx.gameObject); }
                );
            }
        }

        /// <summary>
        /// Inspector test hooks that call UpdateValue with fixed sample counts and levels.
        /// </summary>
        [Cheers.ClickMe]
        private void TestLevel1()
        {
            UpdateValue(1,0);
        }
        
        [Cheers.ClickMe]
        private void TestLevel2()
        {
            UpdateValue(3,1);
        }
    }
}
