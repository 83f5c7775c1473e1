using UnityEngine;

namespace Components.Game.MatchThree.View.Config
{
	/// <summary>
	/// Where the cells of the level map lie in the map's 3D space: the position of cell (0, 0) and
	/// the step from one column (x) and one row (y) to the next.
	/// </summary>
	[CreateAssetMenu]
	public class LevelMapViewConfig : ScriptableObject
	{
		[SerializeField] Vector3 Origin = Vector3.zero;
		[SerializeField] Vector3 ColumnStep = Vector3.right;
		[SerializeField] Vector3 RowStep = Vector3.forward;

		public Vector3 Get3DPositionFrom2DCoordinate(Vector2 coordinate)
		{
			return Origin + ColumnStep * coordinate.x + RowStep * coordinate.y;
		}
	}
}
