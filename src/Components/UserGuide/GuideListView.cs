/*
 * Shows one guide page at a time, with close and next buttons driven by the model's page index and
 * callbacks, plus a ClickMe action that resets the stored guide progress.
 */
using Cheers;
using UnityEngine;

namespace Components.UserGuide
{
    public class GuideListView : ModelingViewInTime<GuildListModel>
    {
        [SerializeField]
        private GameObject[] guidePage;

        [SerializeField]
        private UI.FlagView closeBtn;
        [SerializeField]
        private UI.FlagView nextBtn;

        protected override void UpdateModel(GuildListModel model, ref float timeTaken)
        {
            // Hidden when show is false or page is past the last page; for example, with 3 pages,
            // page 3 hides the view.
            this.gameObject.SetActive(model.show && model.page < this.guidePage.Length);
            for (int i = 0; i < guidePage.Length; i++)
            {
                guidePage[i].SetActive(i == model.page);
            }

            closeBtn.SetSingleListener(model.onClose.ToUnityAction());
            nextBtn.SetSingleListener(model.onNext.ToUnityAction());
        }

		/// <summary>
		/// Saves a default record over the current user's progress.
		/// </summary>
		[ClickMe("清空引导记录")]
		private void ClearGuideRecord() {
			(new GuideRecord()).Save();
		}
    }
}
