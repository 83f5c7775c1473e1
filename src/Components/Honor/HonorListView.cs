/*
 * Opens a list of honor rows and refreshes them once per second. A DOTween sequence tagged with
 * this component closes the list after autoCloseSeconds ticks. The close button, an empty input,
 * or any kill of that sequence all close the view.
 */
using Components.UI;
using DG.Tweening;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.Utils;
using UnityEngine;
using UnityEngine.UI;
using ViewComponents.Runtime.Script.Ext;

namespace Components.Honor
{
    public class HonorListView : MonoBehaviour
    {
        [SerializeField] private Transform honorRoot;
        [SerializeField] private HonorInfoView honorPrefab;
        [SerializeField] private Button buttonClose;
        [SerializeField] private int autoCloseSeconds = 3;

        private ListView<HonorInfoView> honorList = new ListView<HonorInfoView>();

        public void ShowHonors(UserItem[] honors)
        {
            // Killing the old sequence fires its onKill, which hides the view. That is why
            // activation comes after this line.
            DOTween.Kill(this);
            if (honors.IsNullOrEmpty())
            {
                CloseView();
            }
            else
            {
                gameObject.SetActive(true);
                // Clears earlier handlers so only one close listener exists after repeated opens.
                buttonClose.onClick.RemoveAllListeners();
                buttonClose.onClick.SetListener(() =>
                {
                    CloseView();
                });

                RefreshList(honors);
                DOTween.Sequence().SetId(this).AppendInterval(1).AppendCallback(() =>
                {
                    RefreshList(honors);
                }).SetLoops(autoCloseSeconds).onKill = CloseView;
            }
        }

        private void CloseView()
        {
            gameObject.SetActive(false);
            DOTween.Kill(this);
        }

        private void RefreshList(UserItem[] honors)
        {
            // Binds each row to honors[i] for honors.Length rows, and uses Creator when a new row
            // is needed.
            honorList.Update((view, i) =>
            {
                view.ShowHonor(honors[i]);
            }, honors.Length, Creator);
        }

        private HonorInfoView Creator()
        {
            return Instantiate(honorPrefab, honorRoot);
        }
    }
}
