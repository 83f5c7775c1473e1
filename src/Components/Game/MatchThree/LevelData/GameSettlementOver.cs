namespace Components.Game.MatchThree.LevelData
{
	/// <summary>
	/// The round's settlement screen has closed.
	/// </summary>
	public class GameSettlementOver
	{
	}
}
