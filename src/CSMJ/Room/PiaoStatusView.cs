/*
 * Shows or hides a piao marker per seat. Init collects the child named by viewPath under each of
 * the first playerCount children of a transform. UpdateModel then sets marker i active from
 * isShow[i], so isShow must not be longer than the collected array.
 */
using Common;
using Components;
using Components.PlayerInfo;
using UnityEngine;

namespace CSMJ.Room{
	public class PiaoStatusView: ModelingViewInTime<PiaoStatusView.Model>, IPlayerInfoSubView{

		public struct Model
		{
			public bool[] isShow;
		}

		[Header("人物信息归一化的初始化：")]
		[SerializeField]
		private string viewPath = "Piao";

		[SerializeField] GameObject[] piaoObjs;
		protected override void UpdateModel(Model model, ref float timeTaken)
		{
			for (int i=0;i< model.isShow.Length; ++i)
			{
				piaoObjs[i].SetActive(model.isShow[i]);
			}
		}
		public virtual void Init(Transform trans, int playerCount)
		{
			piaoObjs = new GameObject[playerCount];
			for (int i = 0; i < playerCount; i++)
			{
				piaoObjs[i] = trans.GetChild(i).Find(viewPath).gameObject;
			}
		}
	}

}
