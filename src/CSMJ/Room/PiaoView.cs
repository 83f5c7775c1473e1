/*
 * Offers a piao or no-piao button. When show is set, exactly one appears: piao when not yet piao,
 * and no-piao when already piao. Both stay hidden after Awake until a model arrives. Clicks report
 * true or false through the latest model's callback and do nothing before one is set.
 */
using System;
using UnityEngine; 
using UnityEngine.Events;

namespace CSMJ.Room
{
	public class PiaoView : Components.ModelingViewInTime<PiaoView.PiaoModel>
    {
        public struct PiaoModel
		{
            public Action<bool> onClick;
            public bool show;
            public bool isPiao;
        }

		[SerializeField]
		private GameObject btnPiao;
		[SerializeField]
		private GameObject btnBupiao;

        private Action<bool> callback;
        
		private void Awake()
		{
			this.setBtnsVisible(false, false);
		}

		protected override void UpdateModel(PiaoModel model, ref float timeTaken)
		{
		    this.setBtnsVisible(model.show, model.isPiao);
            this.callback = model.onClick;
        }

		private void setBtnsVisible(bool show, bool isCurrentPiao)
		{
			btnPiao.SetActive(show && !isCurrentPiao);
			btnBupiao.SetActive(show && isCurrentPiao);
		}

		public void onPiaoClick()
		{
			if (this.callback != null)
				this.callback(true);
		}

		public void onBupiaoClick()
		{
			if (this.callback != null)
				this.callback(false);
		}
	}
}
