/*
 * Decides whether a list of tile codes can be split completely into groups, and lists every such
 * split. The constructor sorts the codes and builds a whole tree at once. Each node takes the
 * lowest remaining code, asks each group function of the rule for a group, and makes a child node
 * from the codes that are left. Only children that can win are kept. winHands walks every
 * root-to-leaf path to collect the groups along it, keeps the valid MahjongWinHand results and
 * drops duplicates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GameBase;

namespace Mahjong.AI
{
    public class MahjongCombo
    {
        /// <summary>
        /// ToList makes a copy, so sorting inside the main constructor never changes the caller's
        /// collection.
        /// </summary>
        public MahjongCombo(MahjongRule rule, IEnumerable<int> codes) : this(rule, codes.ToList()) { }

        List<MahjongCombo> _nextCombos = new List<MahjongCombo>();
        MahjongRule _rule;
        List<int> _noComboCodes;
        int[] _group;

        /// <summary>
        /// Sorting puts the lowest code at index 0, which Build reads first; Build then builds the
        /// whole subtree before the constructor returns.
        /// </summary>
        protected MahjongCombo(MahjongRule rule, List<int> codes, int[] selfGroup = null)
        {
            _rule = rule;
            _noComboCodes = codes;
            _group = selfGroup;
            _noComboCodes.Sort();
            Build();
        }

        public bool canWin
        {
            get
            {
                // A node with no children wins only when all of its codes were used up. Build adds
                // only children that can win, so a node with any children always wins.
                if (_nextCombos.Count == 0)
                    return _noComboCodes.Count == 0;
                return _nextCombos.All<MahjongCombo>(combo => combo.canWin);
            }
        }

        public void Build()
        {
            if (_noComboCodes.Count == 0)
            {
                if (VERBOSE_INFO) PrettyLog.Log("<End of Combo Sequence>");
                return;
            }

            if (VERBOSE_INFO) PrettyLog.Log("<Building> {0} with {1}", ToString(), _noComboCodes.printArray(","));
            int firstCombCode = _noComboCodes[0];

            foreach (var getGroup in _rule.GetGroupFuncs())
            {
                // combCode : concrete group tile code, e.g., 11 43
                // getGroup(arg1, arg2) : 
                //   arg1 : concrete group tile code, e.g., 11 43
                //   arg2 : original tiles, e.g., { 11, 11, 12, 15, 43, 43, 52 }
                int[] group = getGroup(firstCombCode, _noComboCodes);
                if (group == null)
                    continue;
                // The child gets its own new list of the remaining codes and remembers the group
                // that produced it.
                var subCombo = new MahjongCombo(_rule, GetRemainCodeList(_noComboCodes, group), group);
                if (subCombo.canWin)
                {
                    _nextCombos.Add(subCombo);
                }
            }

            if (VERBOSE_INFO) PrettyLog.Log("Next Combo Count: {0}, No combo codes: {1}", _nextCombos.Count, _noComboCodes.printArray(","));
        }

        /// <summary>
        /// List.Remove drops only the first match, so each group element removes one copy, e.g.
        /// {11, 11, 12, 13} minus {11, 12, 13} leaves {11}.
        /// </summary>
        List<int> GetRemainCodeList(IEnumerable<int> src, int[] substract)
        {
            var list = new List<int>(src);
            for (int i = 0; i < substract.Length; i++)
                list.Remove(substract[i]);
            return list;
        }

        MahjongWinHand[] _whs;

        public MahjongWinHand[] winHands { get { return _whs == null ? (_whs = GetWinHands()) : _whs; } }

        MahjongWinHand[] GetWinHands()
        {
            List<List<int[]>> combs = new List<List<int[]>>();
            GetWinHandsRecursively(combs);
            var list = new List<MahjongWinHand>();
            foreach (var item in combs)
            {
                if (item == null || item.Count == 0)
                    continue;
                var wh = new MahjongWinHand(_rule, item.ToArray());
                if (wh.IsValid)
                    list.Add(wh);
            }
            return list.Distinct(new MahjongWinHand.Equality()).ToArray();
        }

        void GetWinHandsRecursively(List<List<int[]>> list)
        {
            if (_nextCombos.Count == 0)
            {
                // A leaf starts a new path. The root has no group, so if the root is itself a leaf
                // its path is empty and GetWinHands skips it.
                list.Add(_group == null ? new List<int[]>() : new List<int[]>() { _group });
                return;
            }
            var all = new List<List<int[]>>();
            foreach (var item in _nextCombos)
            {
                item.GetWinHandsRecursively(all);
            }
            // Each node appends its own group after its descendants' groups, so a path lists the
            // groups from the leaf up toward the root.
            if (_group != null)
                foreach (var item in all)
                    item.Add(_group);
            list.AddRange(all);
        }

        /// <summary>
        /// Turns on the PrettyLog tracing in Build; it is off by default.
        /// </summary>
        static bool VERBOSE_INFO = false;
        public void Print()
        {
            TypeUtility.ForEach(winHands, wh => PrettyLog.Log(wh));
        }

        public override string ToString()
        {
            return _group.printArray(",");
        }

    }
}
