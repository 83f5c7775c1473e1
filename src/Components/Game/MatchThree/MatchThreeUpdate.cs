namespace Components.Game.MatchThree
{
	/// <summary>
	/// One frame of the host: the seconds since the last frame.
	/// </summary>
	public class MatchThreeUpdate
	{
		public float DeltaTime;

		public MatchThreeUpdate(float deltaTime)
		{
			DeltaTime = deltaTime;
		}
	}
}
