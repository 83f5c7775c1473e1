/*
 * Wraps one split of a hand into groups under a given rule and judges it once at construction.
 * Validate tries the rule's special win first, then the group counts, then the eye pair;
 * afterwards the groups are sorted so that Equality and GetHashCode can compare hands group by
 * group.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mahjong.AI
{
    public class MahjongWinHand
    {
        MahjongRule _rule;
        int[][] _groups;

        public MahjongWinHand(MahjongRule rule, int[][] groups)
        {
            _rule = rule;
            _groups = groups;
            // Validation runs before the sort, so GetJiangPair sees the groups in the caller's
            // order; the sort then reorders the caller's array in place.
            IsValid = Validate();
            Array.Sort(_groups, new GroupComparer());
        }

        public bool IsValid { get; private set; }

        bool Validate()
        {
            if (_rule.IsSpecialWin(_groups))
            {
                return true;
            }
            if (!_rule.ValidateGroupNum(_groups))
            {
                return false;
            }

            return _rule.ValidateJiang(GetJiangPair(), _rule.IsLuanJiang(_groups));
        }

        int[] GetJiangPair()
        {
            return _groups.FirstOrDefault(g => g.Length == 2);
        }

        public override string ToString()
        {
            return string.Format("[Winhand({0}){1}] {2}",
                _rule.GetType().Name,
                IsValid ? "<V>" : "<X>",
                GameBase.SysImport.printArray(_groups.Select(grp => GameBase.SysImport.printArray(grp, ",")), "|"));
        }

        public class GroupComparer : IComparer<int[]>
        {
            public int Compare(int[] x, int[] y)
            {
                // Shorter groups sort first, then codes are compared position by position, so
                // {2,2} comes before {2,2,2}, which comes before {2,3,4}.
                var res = x.Length - y.Length;
                if (res != 0)
                {
                    return res;
                }
                for (var i = 0; i < x.Length; i++)
                {
                    var xCode = x[i];
                    var yCode = y[i];
                    if (xCode != yCode)
                    {
                        return xCode - yCode;
                    }
                }
                return 0;
            }
        }

        public class Equality : IEqualityComparer<MahjongWinHand>
        {
            public bool Equals(MahjongWinHand x, MahjongWinHand y)
            {
                // Rules are compared by reference, so two hands judged by separate instances of
                // the same rule class are unequal.
                if (x._rule != y._rule)
                {
                    return false;
                }
                if (x._groups.Length != y._groups.Length)
                {
                    return false;
                }
                var cmp = new GroupComparer();
                for (var i = 0; i < x._groups.Length; i++)
                {
                    var xg = x._groups[i];
                    var yg = y._groups[i];
                    if (cmp.Compare(xg, yg) != 0)
                    {
                        return false;
                    }
                }
                return true;
            }

            public int GetHashCode(MahjongWinHand obj)
            {
                int codeVal = 0;
                // XOR over every code ignores order and group boundaries, and the rule's type name
                // is mixed in; hands equal under Equals share the rule and the codes, so their
                // hashes match.
                var typeHashCode = obj._rule.GetType().Name.GetHashCode();
                obj._groups.ForEach(grp =>
                grp.ForEach(code => codeVal ^= code));
                return codeVal ^ typeHashCode;
            }
        }
    }
}
