/*
 * Builds random waiting-hand puzzles together with their winning tiles. Generate picks a generator
 * by weight through RandomGenFunc and passes it the code pool (four entries per code) plus the
 * config for the next accepted question. It keeps each non-null result that is not already in the
 * list. Each generator copies or filters the pool, draws tile groups into a hand while removing
 * them from its copy, and passes both to MakeQuestion. MakeQuestion tries every remaining distinct
 * code with MahjongCombo and rejects hands whose answer count is not wanted. The preset list
 * exists only during Generate, so preset one-suit hands are drawn only inside a run, and each
 * preset is accepted at most once per run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mahjong;
using Mahjong.AI;
using GameBase;
using GameBase.Gameplay;

namespace MJSchool
{
	/// <summary>
	/// Pairs a question generator with a relative weight; RandomGenFunc divides each weight by the
	/// sum, so only the ratios between weights matter.
	/// </summary>
	public class GenFuncWeight
	{
		public QuestionGenFunc func;
		public float weight;

		public GenFuncWeight(QuestionGenFunc func, float weight)
		{
			this.func = func;
			this.weight = weight;
		}
	}

	public class QuestionGenerator
	{
		public const int HAND_SIZE = 13;

		/// <summary>
		/// Rank patterns from 1 to 9 within a single suit, which GenerateQingYiSeQuestion maps onto
		/// the chosen suit's codes. No rank appears more than four times in a row, so each pattern
		/// fits the four copies of a full suit.
		/// </summary>
		private readonly int[][] QingYiSeComboPresets = new int[][] {
			new int[] {1, 1, 1, 2, 3, 4, 5, 6, 7, 8, 9, 9, 9},
			new int[] {1, 1, 1, 2, 2, 2, 3, 4, 5, 6, 7, 7, 7},
			new int[] {1, 1, 1, 2, 3, 4, 5, 6, 6, 6, 6, 7, 8},
			new int[] {2, 2, 2, 3, 4, 5, 6, 6, 7, 7, 7, 7, 8},
			new int[] {2, 3, 3, 3, 3, 4, 4, 5, 6, 7, 8, 8, 8},
			new int[] {1, 2, 3, 3, 3, 3, 4, 5, 6, 7, 8, 8, 8},
			new int[] {2, 3, 4, 4, 4, 4, 5, 6, 6, 6, 6, 7, 8},
			new int[] {1, 1, 1, 2, 2, 2, 3, 4, 5, 6, 7, 8, 9},
			new int[] {3, 3, 4, 4, 5, 5, 5, 7, 7, 7, 8, 8, 8},
			new int[] {1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 6},
			new int[] {2, 2, 2, 3, 3, 3, 4, 4, 4, 5, 5, 5, 5}
		};

		protected MahjongRule _rule;

		// 为了避免反复生成 range(startCode..endCode)，我们提前生成了全集
		private int[] _fullCodes;

		// 本轮生成中尚未用过的清一色预设组合
		private List<int[]> _unusedQingYiSeCombos;

		public QuestionGenerator(MahjongRule rule)
		{
			_rule = rule;

			// Four entries per code, one for each physical copy, so the copies left can be checked
			// by counting equal entries. For example, startCode 1 and endCode 3 give length 12 and
			// {1,1,1,1,2,2,2,2,3,3,3,3}.
			_fullCodes = new int[(rule.endCode - rule.startCode + 1) * 4];
			// Starts one below startCode because the first pass (i = 0) increments before storing.
			int code = rule.startCode - 1;
			for (int i = 0; i < _fullCodes.Length; i++)
			{
				if (i % 4 == 0) {
					code += 1;
				}
				_fullCodes[i] = code;
			}
		}

		// 推导类型中选择的函数（用户可以定义自己的函数）
		protected virtual Func<IEnumerable<int>, int, int[]>[] GetGroupFuncs()
		{
			return new Func<IEnumerable<int>, int, int[]>[] {
				GenerateStraight,
				GenerateTriple
			};
		}

		protected int RandomCode(IEnumerable<int> pool)
		{
			// Distinct first, so each code is equally likely however many copies of it remain.
			int[] tiles = pool.Distinct().ToArray();
			int idx = UnityEngine.Random.Range(0, tiles.Length);
			return tiles[idx];
		}

		protected int[] RandomCodeBundle(IEnumerable<int> pool, int count)
		{
			// Keeps only codes with at least count copies left; with count 3, a code with two
			// copies is dropped. Returns null when no code qualifies.
			int[] tiles = pool.Distinct().Where(c => pool.Count(c1 => c == c1) >= count).ToArray();
			if (tiles.Length == 0) {
				return null;
			}
			int code = tiles[UnityEngine.Random.Range(0, tiles.Length)];
			int[] result = new int[count];
			for (int i = 0; i < count; i++)
			{
				result[i] = code;
			}
			return result;
		}

		protected bool IsCodeInPool(IEnumerable<int> pool, int query)
		{
			return pool.Contains(query);
		}

		/// <summary>
		/// Checks only that startCode, +1 and +2 are present; it does not remove them, which
		/// callers do through RemoveUsedFromPool.
		/// </summary>
		protected int[] GenerateStraight(IEnumerable<int> pool, int startCode)
		{
			if (!IsCodeInPool(pool, startCode)) {
				return null;
			}
			int[] code = new int[3] {startCode, 0, 0};
			for (int i = 1; i <= 2; i++)
			{
				int next = startCode + i;
				if (!IsCodeInPool(pool, next)) {
					return null;
				}
				code[i] = next;
			}
			return code;
		}
		
		protected int[] GenerateTriple(IEnumerable<int> pool, int baseCode)
		{
			if (pool.Count(c => c == baseCode) >= 3) {
				return new int[3] {baseCode, baseCode, baseCode};
			}
			return null;
		}

		/// <summary>
		/// Removes one copy per entry, so a triple removes three copies of its code; List.Remove
		/// ignores an entry that is not present.
		/// </summary>
		protected void RemoveUsedFromPool(List<int> pool, int[] usedCodes)
		{
			foreach (var code in usedCodes)
			{
				pool.Remove(code);
			}
		}

		// 这个函数在 GenerateDualJiangStraight 函数中被用于选择双将牌，这个牌必须是某门色的牌
		protected TilePrettyValue RandomJiang(IEnumerable<int> pool, bool isLuanJiang)
		{
			int jiangCode;
			// Any pool code can be the pair when mixed pairs are allowed or the rule lists no pair
			// codes. Otherwise the pair must be a code that is both listed by the rule and still
			// in the pool.
			if (isLuanJiang || _rule.jiangCodes == null || _rule.jiangCodes.Length == 0) {
				jiangCode = RandomCode(pool);
			}
			else {
				var validJiangcodes = _rule.jiangCodes.Intersect(pool);
				jiangCode = RandomCode(validJiangcodes);
			}
			return new TilePrettyValue(jiangCode);
		}

		// 我们希望随机生成的题目存在双将的牌型，所以使用这个算法生成题目
		protected Question GenerateDualJiangStraight(IEnumerable<int> availableCodes, bool isLuanJiang, QuestionConfig cfg)
		{
			List<int> pool = availableCodes.ToList();
			List<int> handCodes = new List<int>();

			TilePrettyValue jiangTile = RandomJiang(pool, isLuanJiang);
			// Only suited tiles have ranks to build a neighbouring run, so honours end the attempt
			// with null and Generate simply tries again.
			if (jiangTile.category != TileCategory.Wan && jiangTile.category != TileCategory.Tong && jiangTile.category != TileCategory.Tiao) {
				return null;
			}
			pool.Remove(jiangTile.code);
			handCodes.Add(jiangTile.code);

			int[] straight;
			// 保证取数范围不会超出一种牌的花色
			if (jiangTile.suitRank <= 6) {
				straight = GenerateStraight(pool, jiangTile.code + 1);
			} else {
				straight = GenerateStraight(pool, jiangTile.code - 3);
			}

			if (straight == null) {
				return null;
			}
			RemoveUsedFromPool(pool, straight);
			handCodes.AddRange(straight);

			// 基本保证了本题有两个将，随机生成剩下牌加入手牌
			Func<IEnumerable<int>, int, int[]>[] funcs = GetGroupFuncs();
			int repeatCount = 0;
			// The hand grows 4, 7, 10, 13, so it stops on 13 when every group succeeds. Only
			// failed draws count toward the 100 cap.
			while (handCodes.Count < HAND_SIZE && pool.Count >= 3 && repeatCount < 100) // 没找到组合项就重试，最多 100 次
			{
				int[] codes = funcs[UnityEngine.Random.Range(0, funcs.Length)](pool, RandomCode(pool));
				if (codes != null) {
					RemoveUsedFromPool(pool, codes);
					handCodes.AddRange(codes);
				} else {
					repeatCount += 1;
				}
			}

			return MakeQuestion(pool, handCodes, cfg);
		}

		// 这个函数直接调用 GenerateDualJiangStraight 生成题目
		protected Question GenerateMultiJiangQuestion(IEnumerable<int> pool, QuestionConfig cfg)
		{
			return GenerateDualJiangStraight(pool, false, cfg);
		}

		// 碰碰胡的题目最简单地以一次生成三个刻子和两个对子实现
		protected Question GeneratePengPengHuQuestion(IEnumerable<int> pool, QuestionConfig cfg)
		{
			// Three triples and two pairs give 3*3 + 2*2 = 13 tiles. Drawing a spare copy of
			// either pair tile completes a triple, which usually yields the two answers
			// MakeQuestion wants when there is no config.
			List<int> poolList = pool.ToList();
			List<int> handCodes = new List<int>();

			// 碰碰胡的题目最简单地以一次生成三个刻子和两个对子
			for (int i = 0; i < 3; i++)
			{
				int[] codesInBundle = RandomCodeBundle(poolList, 3);
				handCodes.AddRange(codesInBundle);
				RemoveUsedFromPool(poolList, codesInBundle);
			}
			for (int i = 0; i < 2; i++)
			{
				int[] codesInBundle = RandomCodeBundle(poolList, 2);
				handCodes.AddRange(codesInBundle);
				RemoveUsedFromPool(poolList, codesInBundle);
			}

			return MakeQuestion(poolList, handCodes, cfg);
		}

		// 组合清一色的题目的算法
		protected Question GenerateQingYiSeQuestion(IEnumerable<int> pool, QuestionConfig cfg)
		{
			float p = UnityEngine.Random.value;
			TileCategory category;
			// The thresholds 0.33 and 0.67 give each suit roughly a third of the draws.
			if (p <= 0.33f) {
				category = TileCategory.Wan;
			} else if (p <= 0.67f) {
				category = TileCategory.Tong;
			} else { // (p <= 1)
				category = TileCategory.Tiao;
			}
			int start = new TilePrettyValue(category, 1).code;
			int end = new TilePrettyValue(category, 9).code;

			// Restricts the pool to the chosen suit's rank 1 to 9 codes, so every later draw,
			// including the answers, stays within one suit.
			pool = pool.Where(c => c >= start && c <= end);

			p = UnityEngine.Random.value;
			// 有一定概率使用尚未用过的清一色预设组合
			if (p <= 0.1f && _unusedQingYiSeCombos != null && _unusedQingYiSeCombos.Count > 0) {
				int presetIdx = UnityEngine.Random.Range(0, _unusedQingYiSeCombos.Count);
				int[] baseCode = _unusedQingYiSeCombos[presetIdx];
				int[] handCodes = new int[baseCode.Length];

				for (int i = 0; i < handCodes.Length; i++)
				{
					handCodes[i] = new TilePrettyValue(category, baseCode[i]).code;
				}
				List<int> poolList = pool.ToList();
				// Removes the preset tiles so that answers are judged only against the copies
				// still left.
				RemoveUsedFromPool(poolList, handCodes);
				Question question = MakeQuestion(poolList, handCodes, cfg);
				if (question != null) {
					// A preset is dropped only when it produced an accepted question, so a preset
					// that this config rejected stays available.
					_unusedQingYiSeCombos.RemoveAt(presetIdx);
				}
				return question;
			}
			// The same draw p decides the branch. When presets are available, p in (0.1, 0.5]
			// builds a two-pair hand with any tile as pair; above 0.5 it builds a
			// triples-and-pairs hand.
			if (p <= 0.5f) {
				// 50% 组装两将的清一色
				return GenerateDualJiangStraight(pool, true, cfg);
			} else {
				// 50% 组装碰碰胡清一色
				return GeneratePengPengHuQuestion(pool, cfg);
			}
		}

		// 给定手牌，生成题目
		protected Question MakeQuestion(IEnumerable<int> pool, IEnumerable<int> handCodes, QuestionConfig cfg)
		{
			int[] answers = GetAnswers(pool, handCodes);
			// && binds before ||: without a config at least two answers are required, and with one
			// the config decides. For example, one winning tile and a null cfg returns null.
			if (cfg == null && answers.Length < 2 || cfg != null && !cfg.IsValidAnswerCount(answers.Length)) {
				return null;
			}
			return new Question(handCodes, answers, _rule.startCode, _rule.endCode);
		}

		// 根据生成的题目手牌，找到能胡的牌
		private int[] GetAnswers(IEnumerable<int> pool, IEnumerable<int> handCodes)
		{
			// Only codes with a copy still in the pool can be answers, so a code whose four copies
			// are all in the hand is never offered.
			pool = pool.Distinct();
			List<int> answers = new List<int>();
			foreach (var code in pool)
			{
				// Tries the hand plus one candidate tile; any winning arrangement found by
				// MahjongCombo makes that tile an answer.
				IEnumerable<int> hand = handCodes.Concat(new int[] {code});
				MahjongCombo combo = new MahjongCombo(_rule, hand);
				if (combo.winHands.Length > 0) {
					answers.Add(code);
				}
			}
			return answers.ToArray();
		}

		// 用于让定义子类时告诉父类自己的GenerateXXXX函数有哪些
		protected virtual QuestionGenFunc[] GetQuestionGenFuncs()
		{
			return new QuestionGenFunc[] {
				GenerateMultiJiangQuestion, // 这个函数直接生成双将题
				GeneratePengPengHuQuestion,
				GenerateQingYiSeQuestion
			};
		}

		protected virtual List<GenFuncWeight> WeightedGenFuncs()
		{
			// Weights 6:2:4 sum to 12, which gives selection chances of 0.5, about 0.167 and about
			// 0.333.
			return new List<GenFuncWeight> {
				new GenFuncWeight(GenerateMultiJiangQuestion, 6),
				new GenFuncWeight(GeneratePengPengHuQuestion, 2),
				new GenFuncWeight(GenerateQingYiSeQuestion, 4),
			};
		}

		public Question[] Generate(int count, QuestionConfig[] configs)
		{
			System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
			long tests = 0;
			int ok = 0;
			List<Question> questions = new List<Question>();
			Question.Equality equality = new Question.Equality();
			sw.Reset();
			sw.Start();
			// Every generator receives this same array and copies or filters it instead of
			// removing from it, so each attempt starts from a full pool.
			int[] codesPoolToGen = _fullCodes;
			// Takes a fresh copy each run, so presets used in an earlier run are available again.
			_unusedQingYiSeCombos = new List<int[]>(QingYiSeComboPresets);
			// The loop ends only after count distinct questions exist; null or duplicate results
			// just count as another test.
			while (ok < count)
			{
				QuestionGenFunc genFunc = RandomGenFunc();
				if (genFunc == null) {
					continue;
				}
				// Configs line up with accepted questions, not with attempts; once ok reaches
				// configs.Length, cfg is null and the two-answer default applies.
				QuestionConfig cfg = (configs == null || ok >= configs.Length) ? null : configs[ok];
				Question q = genFunc(codesPoolToGen, cfg);
				if (q != null && !questions.Contains(q, equality)) {
					questions.Add(q);
					ok += 1;
				}
				tests += 1;
			}
			sw.Stop();
			_unusedQingYiSeCombos = null;
			PrettyLog.Log("Generation completes. Questions: {0}, Tests: {1}\nTest Time: {3}ms / {4}ms\n\t{2}", questions.Count, tests, SysImport.printArray(questions, "\n\t"), (double)sw.ElapsedMilliseconds / (double)tests, sw.ElapsedMilliseconds);
			return questions.ToArray();
		}

		protected QuestionGenFunc RandomGenFunc()
		{
			var funcWeights = WeightedGenFuncs();
			float totalScore = funcWeights.Sum(f => f.weight);
			var realWeights = funcWeights.Select(f => f.weight / totalScore).ToArray();
			float[] accWeights = new float[funcWeights.Count];
			float p = UnityEngine.Random.value;
			float acc = 0f;
			for (int i = 0; i < accWeights.Length; i++)
			{
				acc += realWeights[i];
				// For example, p = 0.6 passes 0.5 and stops at about 0.667, choosing the second
				// entry. Random.value can return 1.0, and rounding can leave the running sum just
				// below it, so null is possible; Generate then draws again.
				if (p < acc) {
					return funcWeights[i].func;
				}
			}
			return null;
		}
	}
}
