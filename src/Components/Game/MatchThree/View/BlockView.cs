using Components.Game.MatchThree.LevelData;
using UnityEngine;

namespace Components.Game.MatchThree.View
{
	/// <summary>
	/// 方块显示：shows one block of the level map.
	/// </summary>
	public class BlockView : MonoBehaviour
	{
		public Block Block { get; private set; }

		public void UpdateData(Block block)
		{
			Block = block;
		}
	}
}
