namespace SITUAN.View.Balance
{
	/// <summary>
	/// How a game ended for the balance screen.
	/// </summary>
	public enum GameOverType
	{
		NormalWin,
		ShuangGuanWin,
		Tie,
	}
}
