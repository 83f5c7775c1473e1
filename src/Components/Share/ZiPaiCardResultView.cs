/*
 * Shows a TWinPaiXing: one SinglePaiXing view per hand group, up to the number of views, and the
 * total HuXi count.
 */
namespace Components.Share
{
	using PHZ;
	using UnityEngine;
	using Components.UI;

	using Common;

	public class ZiPaiCardResultView : ModelingViewInTime<TWinPaiXing>
	{
		public SinglePaiXing[] singlePaiXings;
		public FlagView totalHuXi;

		protected override void UpdateModel(TWinPaiXing model, ref float timeTaken)
		{
			for (int i = 0; i < this.singlePaiXings.Length; i++)
			{
				// Views past the model's groups are hidden; groups past the last view are not
				// shown.
				if(i < model.SinglePaiXing.Length)
				{
					this.singlePaiXings[i].gameObject.SetActive(true);
					this.singlePaiXings[i].AddCardNos(model.SinglePaiXing[i]);
				}
				else
				{
					this.singlePaiXings[i].gameObject.SetActive(false);
				}
			}

			this.totalHuXi.Show(model.HuXiTotalCount.ToString());
		}
	}
}
