/*
 * Extends the base rule for the variant named in the comment below: tile codes end at 27, only
 * codes in JIANG_CODES may form the eye unless the hand is a single-category hand or has no
 * straights, a hand built only from those codes wins outright, and grouping may also take a single
 * such tile.
 */
using System;
using System.Linq;

namespace Mahjong.AI
{
    /// <summary>
    /// 长沙麻将规则
    /// </summary>
    public class CSMJRule : MahjongRule
    {
        public override int endCode => 27;
        /// <summary>
        /// Codes run from 2 up to 26 in steps of 3.
        /// </summary>
        readonly int[] JIANG_CODES = new[] { 2, 5, 8, 11, 14, 17, 20, 23, 26 };
        public override int[] jiangCodes => JIANG_CODES;

        public override bool IsSpecialWin(int[][] groups)
        {
            return base.IsSpecialWin(groups)
                || Is将将胡(groups)
                ;
        }

        /// <summary>
        /// A true result makes ValidateJiang accept any pair as the eye.
        /// </summary>
        public override bool IsLuanJiang(int[][] groups)
        {
            return base.IsLuanJiang(groups)
                || Is清一色(groups)
                || Is碰碰胡(groups);
        }

        bool Is清一色(int[][] groups)
        {
            var preCategory = TileCategory.None;
            // Each group must hold a single category, and every group the same one as the first;
            // an empty groups array returns true.
            foreach (var grp in groups)
            {
                var codeCate = grp.Select(x => new TilePrettyValue(x).category).Distinct();
                if (codeCate.Count() > 1)
                {
                    return false;
                }
                var curCategory = codeCate.ElementAt(0);
                if (preCategory == TileCategory.None)
                {
                    preCategory = curCategory;
                }
                else if (preCategory != curCategory)
                {
                    return false;
                }
            }
            return true;
        }

        bool Is碰碰胡(int[][] groups)
        {
            foreach (var grp in groups)
            {
                if (IsStraight(grp))
                {
                    return false;
                }
            }
            return true;
        }

        public bool Is将将胡(int[][] groups)
        {
            foreach (var grp in groups)
            {
                // Any code outside jiangCodes in any group rules the hand out, so groups {2,2} and
                // {5,5,5} pass while {2,3,4} fails.
                if (grp.Except(jiangCodes).Any())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 能将则最后组合根据JiangCodes的数量增加（即将数量）
        /// </summary>
        public override Func<int, System.Collections.Generic.IEnumerable<int>, int[]>[] GetGroupFuncs()
        {
            return base.GetGroupFuncs().Concat(new Func<int, System.Collections.Generic.IEnumerable<int>, int[]>[] { FindSingleJiang }).ToArray();
        }

        int[] FindSingleJiang(int code, System.Collections.Generic.IEnumerable<int> pool)
        {
            if (jiangCodes.Contains(code))
            {
                return new int[] { code };
            }
            return null;
        }
    }
}
