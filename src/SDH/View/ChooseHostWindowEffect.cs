/*
 * Animates the host-choosing panel and its buttons: Show and Hide scale the panel root in or out,
 * while OnPress and OnRelease move one button at a time along z and spawn a short-lived click
 * effect. btnRoot and clickEffects are indexed by the same button index.
 */
using DG.Tweening;
using UnityEngine;

namespace SDH.View
{
    public class ChooseHostWindowEffect : MonoBehaviour
    {
        [SerializeField]
        private Transform viewRoot;
        [SerializeField]
        private Transform[] btnRoot;
        [SerializeField]
        private float clickEffectDestroySec = 2.0f;
        [SerializeField]
        private float showAnimTimeSec = 0.5f;
        [SerializeField]
        private GameObject[] clickEffects;
        [SerializeField]
        private GameObject clickEffectPrefab;
        [SerializeField]
        private Ease showEase;
        [SerializeField]
        private float btnPressHeight = 7f;

        private Vector3 rawScale;
        private int pressingIndex = -1;

        void Awake()
        {
            rawScale = viewRoot.localScale;
            // Keeps the authored scale and starts collapsed, so the first animated Show grows from
            // nothing.
            viewRoot.localScale = Vector3.zero;
        }

        public void ResetView()
        {
            viewRoot.gameObject.SetActive(false);
        }

        public void Show(bool fast)
        {
            viewRoot.gameObject.SetActive(true);
            if (!fast)
            {
                viewRoot.localScale = Vector3.zero;
                viewRoot.DOScale(rawScale, showAnimTimeSec).SetEase(showEase);
            }
            else
            {
                viewRoot.localScale = rawScale;
            }
        }

        public void Hide(bool fast)
        {
            if (!fast)
            {
                // OnKill also runs when the tween completes and is auto-killed, so the panel is
                // deactivated after shrinking.
                viewRoot.DOScale(0, showAnimTimeSec).OnKill(ResetView);
            }
            else
            {
                ResetView();
            }
        }

        public void OnPress(int index)
        {
            // Pressing a different button while another is down releases the earlier one first, so
            // at most one stays raised.
            if (index != pressingIndex)
            {
                OnRelease();
            }

            pressingIndex = index;

            var pos = btnRoot[index].localPosition;
            pos.z = btnPressHeight;
            btnRoot[index].localPosition = pos;

            if (clickEffects[index] != null)
            {
                // The effect is parented to the button's effect slot and destroyed
                // clickEffectDestroySec later; slots left null get no effect.
                InstantiatePressFx(clickEffects[index].transform);
            }
        }

        public void OnRelease()
        {
            int index = pressingIndex;
            // -1 means nothing is pressed, so a stray release does nothing.
            if (index < 0) return;

            var pos = btnRoot[index].localPosition;
            pos.z = 0;
            btnRoot[index].localPosition = pos;

            pressingIndex = -1;
        }

        private void InstantiatePressFx(Transform parent)
        {
            if (clickEffectPrefab != null)
            {
                var fx = Instantiate(clickEffectPrefab,parent);
                fx.transform.localPosition = Vector3.zero;
                Destroy(fx.gameObject, clickEffectDestroySec);
            }
        }
    }
}
