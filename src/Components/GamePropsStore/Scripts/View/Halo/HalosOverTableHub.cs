/*
 * Keeps one halo view per seat over the table. A seat-layout model has to arrive first: it
 * rebuilds the angle lookup table and a fresh array of halo instances, one per player. Each later
 * player model then updates the halo at its index, anchored to the transform configured for that
 * seat's angle.
 */
using System.Linq;
using Common.GameModel;
using Components.GamePropsStore.Scripts.Ctrler;
using Components.Prop.View;
using UnityEngine;

namespace Components.GamePropsStore.Scripts.View.Halo
{
	public class HalosOverTableHub : ModelingViewInTime<PlayerInfo.PlayerSeatModel, PlayerModel>
	{
		[SerializeField] private HaloMultiView haloPrefab;

		/// <summary>
		/// 座位 - 视角位置 表，用于定位 halo 挂接点
		/// </summary>
		[SerializeField] private PlayerInfo.PlayerSeatsConfig config;

		/// <summary>
		/// 需要定位到好友昵称框的位置
		/// </summary>
		[SerializeField] private TransformConfig[] rootCfgs;

		/// <summary>
		/// 视角-位置 到座位 的倒排表
		/// </summary>
		private int[] _angleIdxLookupTable;
		
		private HaloMultiView[] _halos;
		
		
		protected override void UpdateModel(PlayerInfo.PlayerSeatModel model, ref float timeTaken)
		{
			_angleIdxLookupTable = config.GetAngleSeats(model);
			// Each seat layout rebuilds the array with fresh halo instances; the ones made earlier
			// are destroyed first.
			if (_halos != null)
			{
				foreach (var halo in _halos)
				{
					if (halo != null) Destroy(halo.gameObject);
				}
			}
			// The array length is playerCount, so a player index at or beyond it throws.
			_halos = new HaloMultiView[model.playerCount];
			for (var i = 0; i < _halos.Length; i++)
			{
				_halos[i] = Instantiate(haloPrefab, transform);
			}
		}

		protected override void UpdateModel(PlayerModel model, ref float timeTaken)
		{
			var viewIdx = model.index;
			// A player who has quit gets an empty model with isShow false instead of their halos.
			var halosListModel = model.status != PlayerModel.Status.Quitted
				? HaloController.BuildHaloListModel(model.info.UserInfo, App.database.NowUserScene)
				: new HaloListModel() { isShow = false };
			// Before any seat layout, _halos is null and the whole call, arguments included, is
			// skipped. Otherwise rootCfgs needs an entry whose Angle equals the looked-up angle,
			// because First throws when none match.
			_halos?[viewIdx]?.UpdateHalos(halosListModel, 
				rootCfgs.First(c => c.Angle == this._angleIdxLookupTable[viewIdx]).Transform);
		}
		
		[System.Serializable]
		public struct TransformConfig
		{
			public int Angle; // 视觉位置
			public Transform Transform;
		}
	}
}
