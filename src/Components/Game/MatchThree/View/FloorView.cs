using Components.Game.MatchThree.LevelData;
using UnityEngine;

namespace Components.Game.MatchThree.View
{
	/// <summary>
	/// 地板显示：shows one floor cell of the level map.
	/// </summary>
	public class FloorView : MonoBehaviour
	{
		public Floor Floor { get; private set; }

		public void UpdateData(Floor floor)
		{
			Floor = floor;
		}
	}
}
