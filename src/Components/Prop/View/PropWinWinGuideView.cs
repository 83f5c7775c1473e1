/*
 * Shows or hides a guide panel with a scale pop. When isShow is false it plays the close tween and
 * deactivates the panel afterwards. When isShow is true it activates the panel, plays the open
 * tween and rebinds both buttons. Each click then calls GAImportWinWinGuide.AbortBtn before the
 * matching model callback.
 */
using System;
using Components.UI;
using DG.Tweening;
using UnityEngine;

namespace Components.Prop.View
{
    public class PropWinWinGuideView : ModelingViewInTime<PropWinWinGuideView.Model>
    {
        [SerializeField]
        private FlagView btnClose;
        [SerializeField]
        private FlagView btnAbort;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            if (!model.isShow)
            {
                // Deactivation waits for the close tween and uses the captured isShow, which is
                // false here.
                Close(() => gameObject.SetActive(model.isShow));
                return;
            }
            gameObject.SetActive(true);
            Open();
            // Listeners are cleared before new ones are added, so repeated shows do not stack
            // handlers from older models.
            btnClose.btn.onClick.RemoveAllListeners();
            btnAbort.btn.onClick.RemoveAllListeners();
            btnClose.btn.onClick.AddListener(() => {
                OnClickCloseBtn();
                model.onClickCloseBtn?.Invoke(); });
            btnAbort.btn.onClick.AddListener(() => {
                OnClickCloseBtn();
                model.onClickAbortBtn?.Invoke();
            });
        }

        private void OnClickCloseBtn()
        {
            // Both the close and the abort button call this, so both report through AbortBtn.
            GAImportWinWinGuide.AbortBtn();
        }

        [Serializable]
        public class Model
        {
            public bool isShow = false;
            public PropUseEffect propUseEffect;
            public Action onClickCloseBtn;
            public Action onClickAbortBtn;
        }

        private void Open()
        {
            // Kills tweens targeted at the transform, including a running close sequence, so that
            // sequence's completion callback cannot deactivate a panel that is reopening.
            transform.DOKill();
            var seq = DOTween.Sequence();
            // Snaps to 0, grows to 1.2 in 5/60 s, then settles through 1, 1.1 and 1 in 2/60 s
            // each, about 0.18 s in total.
            seq.Append(transform.DOScale(Vector3.one * 0, 0))
            .Append(transform.DOScale(Vector3.one * 1.2f, 5f / 60))
            .Append(transform.DOScale(Vector3.one * 1, 2f / 60))
            .Append(transform.DOScale(Vector3.one * 1.1f, 2f / 60))
            .Append(transform.DOScale(Vector3.one * 1, 2f / 60));
            seq.Play();
        }

        private void Close(Action onCloseComplete)
        {
            // The sequence targets the transform so Open can kill it; it mirrors Open but ends at
            // scale 0 before the callback runs.
            var seq = DOTween.Sequence().SetTarget(transform);
            seq.Append(transform.DOScale(Vector3.one * 1, 0))
           .Append(transform.DOScale(Vector3.one * 1.2f, 5f / 60))
           .Append(transform.DOScale(Vector3.one * 1, 2f / 60))
           .Append(transform.DOScale(Vector3.one * 1.1f, 2f / 60))
           .Append(transform.DOScale(Vector3.one * 0, 2f / 60))
        .OnComplete(() => onCloseComplete?.Invoke());
            seq.Play();
        }
    }
}
