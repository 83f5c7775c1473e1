/*
 * Base tile-grouping rules: the finders pull a gang, triple, straight or pair for one code out of
 * a pool, GetGroupFuncs lists them in that order for callers to try, and the Validate and Is
 * methods judge a finished split into groups. Subclasses override endCode, jiangCodes and the
 * virtual checks to change which splits win.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mahjong.AI
{
    public class MahjongRule
    {
        public int startCode = 1;
        public virtual int endCode => 42;
        public virtual int[] jiangCodes => null; // 默认无特殊将牌要求


        protected bool IsPair(IEnumerable<int> codes)
        {
            return IsSameOfCount(codes, 2);
        }

        protected bool IsTriple(IEnumerable<int> codes)
        {
            return IsSameOfCount(codes, 3);
        }

        protected bool IsGang(IEnumerable<int> codes)
        {
            return IsSameOfCount(codes, 4);
        }

        protected virtual bool IsSameOfCount(IEnumerable<int> codes, int expectedCount)
        {
            // Count and distinctness together: {3,3,3} with 3 passes, {3,3} with 3 fails on count,
            // {3,3,4} fails on distinctness.
            return codes.Count() == expectedCount && codes.Distinct().Count() == 1;
        }

        protected virtual bool IsStraight(IEnumerable<int> codes)
        {
            if (codes.Count() != 3) return false;
            if (!IsSameCategory(codes)) return false;

            var arr = codes.ToArray();
            // Order matters: {3,4,5} is a straight but {5,4,3} is not, since each step must be
            // exactly +1 in the given order.
            return arr[1] - arr[0] == 1 && arr[2] - arr[1] == 1;
        }

        protected virtual bool IsSameCategory(IEnumerable<int> codes)
        {
            var pvs = new TilePrettyValue[codes.Count()];
            // Codes share a category when TileCategoryEqualityComparer treats their
            // TilePrettyValue as equal.
            codes.ForEach((code, i) => pvs[i] = new TilePrettyValue(code));
            return pvs.Distinct(new TileCategoryEqualityComparer()).Count() == 1;
        }

        public int[] FindGang(int code, IEnumerable<int> pool)
        {
            return FindSameCodes(code, pool, 4);
        }

        public int[] FindTriple(int code, IEnumerable<int> pool)
        {
            return FindSameCodes(code, pool, 3);
        }

        public int[] FindStraight(int code, IEnumerable<int> pool)
        {
            var poolList = pool.ToList();
            var hasPlus1 = false;
            var hasPlus2 = false;
            // Looks only for code+1 and code+2, each at most once, and stops as soon as both are
            // found.
            foreach (var curCode in poolList)
            {
                if (!hasPlus1 && curCode == (code + 1))
                {
                    hasPlus1 = true;
                }
                if (!hasPlus2 && curCode == (code + 2))
                {
                    hasPlus2 = true;
                }
                if (hasPlus1 && hasPlus2)
                {
                    break;
                }
            }
            if (hasPlus1 && hasPlus2)
            {
                var res = new int[] { code, code + 1, code + 2 };
                // Consecutive codes may still span two categories, so the candidate is rechecked
                // with IsStraight and dropped if it does.
                return IsStraight(res) ? res : null;
            }
            return null;
        }

        public int[] FindPair(int code, IEnumerable<int> pool)
        {
            return FindSameCodes(code, pool, 2);
        }

        protected int[] FindSameCodes(int code, IEnumerable<int> pool, int count)
        {
            // Returns the first count matching codes, or null when fewer are present; any extra
            // copies are left in the pool.
            var lst = pool.Where(c => c == code);
            if (lst.Count() < count)
                return null;
            else
                return lst.Take(count).ToArray();
        }

        public virtual Func<int, IEnumerable<int>, int[]>[] GetGroupFuncs()
        {
            return new[] {
                (Func<int, IEnumerable<int>, int[]>)FindGang,
                FindTriple,
                FindStraight,
                FindPair
            };
        }

        public virtual bool IsSpecialWin(int[][] groups)
        {
            return false;
        }

        public virtual bool ValidateGroupNum(int[][] groups)
        {
            // Standard shape: exactly four melds of 3 or 4 tiles, exactly one pair, and no group
            // of another size.
            if (groups.Count(g => g.Length == 3 || g.Length == 4) == 4
                && groups.Count(g => g.Length == 2) == 1
                && groups.Count(g => g.Length < 2 || g.Length > 4) == 0)
            {
                return true;
            }
            if (groups.All(g => g.Length == 2 || g.Length == 4))
            {
                // Only the gang count is halved, with integer division, so seven pairs gives 7 and
                // six pairs with two gangs gives 6 + 1 = 7, both valid.
                return ((groups.Count(g => g.Length == 2) + groups.Count(g => g.Length == 4) / 2) == 7);
            }
            return false;
        }

        public virtual bool IsLuanJiang(int[][] groups)
        {
            return false;
        }

        public virtual bool ValidateJiang(int[] jiangPair, bool isLuanJiang)
        {
            if (!IsPair(jiangPair))
            {
                return false;
            }
            // A luan-jiang hand, or a rule with no jiang codes, accepts any pair; otherwise both
            // tiles must be jiang codes.
            if (isLuanJiang || jiangCodes == null || jiangCodes.Length == 0)
            {
                return true;
            }
            return jiangPair.All(j => jiangCodes.Contains(j));
        }
    }
}
