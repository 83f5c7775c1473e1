/*
 * Adds to the base generator a question type whose 13 hand tiles come only from the rule's jiang
 * codes, and records once such a question has been built.
 */
using System.Collections.Generic;
using System.Linq;
using Mahjong.AI;

namespace MJSchool
{
	public class CSMJQuestionGen : QuestionGenerator
	{
		public CSMJQuestionGen ()
			: base (new CSMJRule ())
		{ }

		bool hasJiangJiangHu = false;

		protected override QuestionGenFunc[] GetQuestionGenFuncs ()
		{
			var funcs = new List<QuestionGenFunc> (base.GetQuestionGenFuncs ());
			// Once one jiang-only question has been made, the plain function list stops offering
			// this generator.
			if (!hasJiangJiangHu)
				funcs.Add (new QuestionGenFunc (GenerateJiangJiangHuQuestion));
			return funcs.ToArray ();
		}



		protected override List<GenFuncWeight> WeightedGenFuncs ()
		{
			var funcs = base.WeightedGenFuncs ();

			funcs.Add (new GenFuncWeight (
				func: new QuestionGenFunc (GenerateJiangJiangHuQuestion),
				weight: 1));

			return funcs;
		}

		private Question GenerateJiangJiangHuQuestion (IEnumerable<int> pool, QuestionConfig cfg)
		{
			var jiangs = pool.Where (c => _rule.jiangCodes.Contains (c)).ToList ();
			var handCodes = new List<int> ();
			for (int i = 0; i < 13; ++i) {
				// Random.Range with int bounds excludes the upper bound, and each drawn entry is
				// removed, so the same list entry cannot be drawn twice.
				var j = jiangs [UnityEngine.Random.Range (0, jiangs.Count)];
				handCodes.Add (j);
				jiangs.Remove (j); // 保证列表中不会有重复的将
			}
			// The jiang codes left after the draw, with duplicates dropped, are passed to
			// MakeQuestion as its pool.
			var pool_ = jiangs.Distinct (); // 去重
			var q = MakeQuestion (pool_, handCodes, cfg);
			if (q != null) hasJiangJiangHu = true;
			return q;
		}
	}
}
