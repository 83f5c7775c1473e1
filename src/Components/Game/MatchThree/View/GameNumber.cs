using UnityEngine;

namespace Components.Game.MatchThree.View
{
	/// <summary>
	/// A score to pop up and where.
	/// </summary>
	public struct GameNumber
	{
		public int Number;
		public Vector3 ShowPosition;
	}
}
