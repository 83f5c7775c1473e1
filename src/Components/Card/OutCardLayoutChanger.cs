/*
 * Before cards enter its area, moves the out-card root and the throw-error root to match how many
 * rows the hand area's LinearLayout needs for its current cards. The first config entry whose
 * RowCount matches supplies both offsets. Offsets are added to positions recorded in Awake, so
 * repeated calls do not add up. Nothing moves when no entry matches or when the hand layout is not
 * a LinearLayout.
 */
using UnityEngine;
using Components.Card.Layout;

namespace Components.Card
{
    /// <summary>
    /// 出牌区根据手牌排数调整位置
    /// </summary>
    public class OutCardLayoutChanger : CardAreaListener
    {
        [System.Serializable]
        private struct RowLayout
        {
            public int RowCount;
            public Vector3 OutCardRootOffset;
            public Vector3 ThrowErrorOffset;
        }

        [SerializeField]
        private CardArea handArea;
        [SerializeField]
        private RowLayout[] config = new RowLayout[]
        {
            new RowLayout()
            {
                RowCount = 1,
            },
            new RowLayout()
            {
                RowCount = 2,
            },
        };
        [SerializeField]
        private Transform outArea;
        [SerializeField]
        private Transform selfThrowErrorRoot;

        /// <summary>
        /// Each instance keeps its own raw positions, set in its Awake.
        /// </summary>
        private Vector3 throwErrorRawPos;
        private Vector3 outCardRootRawPos;

        private void Awake()
        {
            if (selfThrowErrorRoot != null)
                throwErrorRawPos = selfThrowErrorRoot.position;
            if (outArea != null)
                outCardRootRawPos = outArea.position;
        }

        public override void OnCardsPreIn(CardListObject currentCards, CardListObject inCards)
        {
            if (handArea == null || outArea == null) return;
            var layout = handArea.safeLayout as LinearLayout;
            if (layout == null) return;
            var curRowCount = layout.CalcRowCount(handArea.Cards.Count);
            foreach (var con in config)
            {
                if (con.RowCount == curRowCount)
                {
                    outArea.position = outCardRootRawPos + con.OutCardRootOffset;
                    if (selfThrowErrorRoot != null)
                    {
                        selfThrowErrorRoot.position = throwErrorRawPos + con.ThrowErrorOffset;
                    }
                    break;
                }
            }
        }
    }
}
