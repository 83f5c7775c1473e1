/*
 * Describes one question as a sorted hand, a sorted set of distinct answers and a code range. It
 * finds the codes that fill all four copies in the hand, so those codes can be kept out of the
 * pool. Devil mode gets a lazily shuffled copy of the hand. A nested comparer treats two questions
 * as equal when their hands and answers match.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using GameBase;

namespace MJSchool
{
	/// <summary>
	/// 一道题目
	/// </summary>
	[Serializable]
	public class Question
	{
		/// <summary>
		/// 起始牌码
		/// </summary>
		public int startCode;
		/// <summary>
		/// 结束牌码
		/// </summary>
		public int endCode;
		/// <summary>
		/// 上述范围内的4张牌的牌码
		/// </summary>
		public int[] excludes;
		/// <summary>
		/// 手牌
		/// </summary>
		public int[] handCodes;
		/// <summary>
		/// 答案牌码
		/// </summary>
		public int[] answers;

		/// <summary>
		/// 打乱顺序的牌，用于魔鬼模式
		/// </summary>
		private int[] _shuffled;
		public int[] shuffled {
			get {
				if (_shuffled == null) {
					// The hand is shuffled once, on first read, and the same order is returned
					// after that.
					_shuffled = handCodes.OrderBy (c => UnityEngine.Random.value).ToArray ();
				}
				return _shuffled;
			}
		}

		#region Constructors

		public Question (IEnumerable<int> handCodes, IEnumerable<int> answers,
			int startCode, int endCode)
		{
			// Sorting here makes the hand display in order and lets the equality comparer compare
			// the arrays position by position.
			this.handCodes = handCodes.OrderBy (c => c).ToArray ();
			this.answers = answers.Distinct ().OrderBy (c => c).ToArray (); // 去掉重复的牌
			this.startCode = startCode;
			this.endCode = endCode;

			FindExcludes ();
		}

		#endregion

		/// <summary>
		/// For example, a hand [1,1,1,1,2] gives the exclude set [1].
		/// </summary>
		private void FindExcludes ()
		{
			// 查找范围内重复出现了4次的牌，是不能出现在牌池当中的。
			excludes = handCodes.
					Distinct ().
					Where (c1 => handCodes.Count (c2 => c2 == c1) >= 4).
					ToArray ();
		}

		public override string ToString ()
		{
			return string.Format ("[Q]{0} [A]{1}", handCodes.printArray (), answers.printArray ());
		}

		public class Equality : IEqualityComparer<Question>
		{
			public bool Equals (Question x, Question y)
			{
				// Both sides are sorted in the constructor, so questions with the same tiles in
				// any input order compare equal.
				return x.handCodes.SequenceEqual (y.handCodes) &&
				x.answers.SequenceEqual (y.answers);
			}

			public int GetHashCode (Question obj)
			{
				// XOR ignores order, so equal questions get equal hashes; pairs of the same code
				// cancel out.
				var val = 0;
				obj.handCodes.ForEach (c => val ^= (c * 7));
				obj.answers.ForEach (c => val ^= (c * 7));
				return val;
			}
		}
    }
}
