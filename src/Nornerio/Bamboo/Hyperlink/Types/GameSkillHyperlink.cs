/*
 * Carries a game skill type and a match-three reduce-time value, and compares and hashes them by
 * value.
 */
namespace Nornerio.Bamboo.Hyperlink.Types
{
	public class GameSkillHyperlink : IHyperlink
	{
		[Parsers.CommField("game-skill/type")]
		public GameSkillType Type;

		[Parsers.CommField("match-three-effect/reduce-time")]
		public long MatchThreeReduceTime;

		protected bool Equals(GameSkillHyperlink other)
		{
			return Type == other.Type && MatchThreeReduceTime == other.MatchThreeReduceTime;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}

			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			if (obj.GetType() != GetType())
			{
				return false;
			}

			return this.Equals((GameSkillHyperlink) obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Both fields that Equals compares feed the hash, so equal objects hash alike; the
				// enum is cast to int and multiplied by 397 unchecked.
				return ((int) Type * 397) ^ MatchThreeReduceTime.GetHashCode();
			}
		}
	}
}
