/*
 * Places cards in rows and returns one target transform per card, in input order. Cards are split
 * into rows of at most maxNumInRow, and 0 or less means a single row. Each card's offset adds up a
 * whole-layout shift, a column offset and a row offset from index-to-offset mappings with optional
 * centering, plus a lift for selected cards. It is then multiplied by the card size. CalData
 * rotates and scales that offset with one matrix, adds an optional anchor position, and flips
 * covered cards 180 degrees about z when enabled.
 */
using System;
using System.Collections.Generic;
using Components.Attributes;
using UnityEngine;

namespace Components.Card.Layout
{
    public class LinearLayout : CardsLayout
    {
        public enum HorizonAlignment
        {
            NotUsing,
            Left,
            Center,
            Right
        }

        
        [AllowNone]
        [SerializeField] protected Transform positoinOffsetAll;
        [SerializeField]                private float CardScale = 1;

        [Header("行内参数")]
        [SerializeField]                private Vector3 CardMargin = new Vector3(0.4f, 1f, 0f);
        [SerializeField] protected Bool3 centerInRow = new Bool3(true, false, false);
        public Vector3 rowMargin = new Vector3(0, 0, 1);
        [SerializeField] private Bool3 centerBetweenRow = new Bool3(false, false, false);
        [SerializeField] private Bool3 centerInNewRow = new Bool3(false, false, false);

        [SerializeField] private Vector3 offsetAll;
        [SerializeField] private Vector3 rotation;
        [SerializeField] private bool useCoveredStatus;
        
        [Header("状态参数")]
        [SerializeField] private Vector3 offsetSelect;
        
        [Header("分行参数")]
        [SerializeField] private Vector3 offsetWhenMultiRow;
        [SerializeField] protected int maxNumInRow = 0;


        [SerializeField] [Tooltip("设置水平布局，同时对单行和多行生效。设置后会覆盖centerInRow相关的设置项")] private HorizonAlignment horizonAlignment = 0;

        /// <summary>
        /// Adds up into offsetAll, which only single-row layouts use.
        /// </summary>
        public void AddOffsetAll(Vector3 addValue)
        {
            offsetAll += addValue;
        }

        public override TransformData[] Calculate(CardListObject cards)
        {
            // An empty hand gives an empty array, so later code can index row 0 safely.
            if (cards.Count == 0)
            {
                return new TransformData[0];
            }
            int maxColCount = maxNumInRow <= 0 ? int.MaxValue : maxNumInRow;
            var arrayedCards = ArrayedCards<ICardObject>(cards, maxColCount);
            return CalData(arrayedCards,
                (r, c) =>
                    (CalAllOffset(arrayedCards.Count, r, arrayedCards[r].Count, c)
                    + CalColOffset(arrayedCards.Count, r, arrayedCards[r].Count, c)
                    + CalRowOffset(arrayedCards.Count, r, arrayedCards[r].Count, c)
                    + CalSelectOffset(arrayedCards[r][c].isSelected)).Mul(arrayedCards[r][c].size));
        }

        /// <summary>
        /// Example: 10 cards with 4 per row give 9 / 4 + 1 = 3 rows. With no limit there is always
        /// 1 row, and 0 cards also give 1.
        /// </summary>
        public int CalcRowCount(int cardCount)
        {
            if (maxNumInRow <= 0)
            {
                return 1;
            }
            else
            {
                return Mathf.Max(1, (cardCount-1) / maxNumInRow + 1);
            }
        }

        /// <summary>
        /// Rotation matrix with no translation and a uniform scale of CardScale, so the spacing
        /// scales together with the cards.
        /// </summary>
        protected Matrix4x4 getRotationMatrix()
        {
            //绕z轴逆时针旋转rotation
            //P' = R * P 其中列向量P为旋转前位置，P'为旋转后位置
            //R = R_Rotz * R_Scale
            Matrix4x4 rotMatix;
            rotMatix = new Matrix4x4();
            rotMatix.SetTRS(Vector3.zero, Quaternion.Euler(rotation), CardScale * Vector3.one);
            return rotMatix;
        }



        /// <summary>
        /// Splits the list in order into chunks of maxColCount, each chunk being one row. Example:
        /// 5 cards with 2 per row give 2, 2 and 1.
        /// </summary>
        protected List<List<T>> ArrayedCards<T>(List<T> cards, int maxColCount)
        {
            List<List<T>> arranged = new List<List<T>>();
            var col = new List<T>();
            for (var i = 0; i < cards.Count; i++)
            {
                if (col.Count >= maxColCount)
                {
                    arranged.Add(col);
                    col = new List<T>();
                }

                col.Add(cards[i]);
            }

            if (col.Count > 0)
            {
                arranged.Add(col);
            }

            return arranged;
        }

        /// <summary>
        /// The results are appended row by row, so their order matches the flat input list that
        /// ArrayedCards split.
        /// </summary>
        protected TransformData[] CalData(List<List<ICardObject>> cards,
            Func<int, int, Vector3> CalOffset)
        {
            //绕z轴逆时针旋转rotation
            //P' = R * P 其中列向量P为旋转前位置，P'为旋转后位置
            //R = R_Rotz * R_Scale
            Quaternion selfRotation = Quaternion.Euler(rotation);
            Quaternion coveredRotation = Quaternion.Euler(rotation + new Vector3(0, 0, 180));
            var rotMatix = getRotationMatrix();

            var list = new List<TransformData>();
            for (int i = 0; i < cards.Count; i++)
            {
                for (int j = 0; j < cards[i].Count; j++)
                {
                    var position = rotMatix.MultiplyPoint3x4(CalOffset(i, j));
                    if (positoinOffsetAll != null)
                    {
                        // The anchor is added after the rotation, so moving it shifts the whole
                        // layout and does not rotate it.
                        position += positoinOffsetAll.localPosition;
                    }
                    list.Add(new TransformData
                    {
                        position = position,
                        rotation = (useCoveredStatus && cards[i][j].isCovered) ? coveredRotation : selfRotation,
                        scale = Vector3.one * CardScale
                    });
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// For grouped cards, each result is written at the slot CalIndex returns. Every index must
        /// lie in [0, sum), and slots that are never written stay as default values.
        /// </summary>
        protected TransformData[] CalData(List<List<GroupedCard>> cards,
            Func<int, int, Vector3> CalOffset,
            Func<int, int, int> CalIndex,
            int sum)
        {
            Quaternion selfRotation = Quaternion.Euler(rotation);
            Quaternion coveredRotation = Quaternion.Euler(rotation + new Vector3(0, 0, 180));
            var rotMatix = getRotationMatrix();

            TransformData[] list = new TransformData[sum];
            for (int i = 0; i < cards.Count; i++)
            {
                for (int j = 0; j < cards[i].Count; j++)
                {
                    int index = CalIndex(i, j);
                    var position = rotMatix.MultiplyPoint3x4(CalOffset(i, j));
                    if (positoinOffsetAll != null)
                    {
                        position += positoinOffsetAll.localPosition;
                    }                    
                    list[index] = new TransformData
                    {
                        position = position,
                        rotation = (useCoveredStatus && cards[i][j].card.isCovered) ? coveredRotation : selfRotation,
                        scale = Vector3.one * CardScale
                    };
                }
            }

            return list;
        }

        protected Vector3 CalSelectOffset(bool isSelected) => isSelected ? offsetSelect : Vector3.zero;
        protected Vector3 CalColOffset(int rCount, int r, int cCount, int c)
        {
            return CalColOffset(rCount, r, cCount, c, this.CardMargin);
        }

        protected Vector3 CalColOffset(int rCount, int r, int cCount, int c, Vector3 CardMargin)
        {
            // The first row uses centerInRow and later rows use centerInNewRow. The index offset
            // is then scaled per axis by the margin.
            return IndexToOffset(cCount, c, r == 0 ? centerInRow : centerInNewRow).Mul(CardMargin);
        }

        protected Vector3 CalRowOffset(int rCount, int r, int cCount, int c)
        {
            // Rows are spaced along rowMargin, by default one unit in z. horizonAlignment also
            // changes the row offset's x, which only matters when rowMargin.x is not 0.
            return IndexToOffset(rCount, r, centerBetweenRow).Mul(rowMargin);
        }

        protected Vector3 CalAllOffset(int rCount, int r, int cCount, int c)
        {
            
            // With more than one row, offsetWhenMultiRow replaces offsetAll rather than adding to
            // it.
            if (rCount > 1)
            {
                return offsetWhenMultiRow;
            }
            else
            {
                return offsetAll;
            }
        }

        protected Vector3 IndexToOffset(int count, int index, Bool3 center)
        {
            // baseOffset centers the indices on 0. For 4 cards, indices 0 to 3 become -1.5, -0.5,
            // 0.5 and 1.5.
            float baseOffset = index - ((count - 1) / 2.0f);
            return new Vector3(
                horizonAlignment == HorizonAlignment.NotUsing ?
                    (center.x ? baseOffset : index)
                    : Index2OffsetHorizontal(count, index, horizonAlignment),
                center.y ? baseOffset : index,
                center.z ? baseOffset : index);
        }

        /// <summary>
        /// Left keeps the raw index. Center is the same as baseOffset. Right, and any other value,
        /// shifts things so the last card sits at 0. For example, 3 cards become -2, -1 and 0.
        /// </summary>
        protected float Index2OffsetHorizontal(int count, int index, HorizonAlignment align)
        {
            switch (align)
            {
                case HorizonAlignment.Left:
                    return index;
                case HorizonAlignment.Center:
                    return index - (count - 1) / 2.0f;
                case HorizonAlignment.Right:
                default:
                    return index - (count - 1);
            }
        }
    }
    
}
