/*
 * Adds this variant's per-player data to the mahjong room character: qishouhu score, bird list and
 * piao fields. assign and deepCopy copy these fields, while restartGame and reset clear them.
 * restartGame clears the per-game values but leaves isPiao, which only reset clears.
 */
using GameBase;
using System.Collections.Generic;

namespace Mahjong
{
    public class CSMJRoomCharacter : MahjongRoomCharacter
    {
        public int qishouhuScore;
        public List<int> birds;

        public bool isPiao;
        public long piaoBalance;
        public bool showPiaoBalance;

        public bool HasQiShouHu { get { return qishouhuScore > 0; } }

        /// <summary>
        /// Does nothing for null or self. For a CSMJRoomCharacter source, its extra fields are
        /// copied after base.assign. For any other source, a deep copy of this object is used, so
        /// the extra fields keep their current values.
        /// </summary>
        public override void assign(TCharacterBase src)
        {
            CSMJRoomCharacter srcObj = null;

            if (src != null && src != this)
            {
                if (src is CSMJRoomCharacter)
                {
                    srcObj = (CSMJRoomCharacter)src;
                }
                else
                {
                    srcObj = (CSMJRoomCharacter)deepCopy();
                }

                base.assign(src);

                restoreInfo(srcObj);
            }
        }

        public override void restartGame()
        {
            base.restartGame();
            qishouhuScore = 0;
            birds = new List<int>();

            piaoBalance = 0;
            showPiaoBalance = false;
        }

        public override void reset()
        {
            base.reset();

            isPiao = false; 
        }

        /// <summary>
        /// Builds a new instance and takes the CSMJRoomCharacter branch of assign.
        /// </summary>
        public override TCharacterBase deepCopy()
        {
            CSMJRoomCharacter target = new CSMJRoomCharacter();
            target.assign(this);
            return target;
        }

        /// <summary>
        /// Copies birds into a new list so the two characters never share it. The source's birds
        /// must be non-null.
        /// </summary>
        private void restoreInfo(CSMJRoomCharacter src)
        {
            qishouhuScore = src.qishouhuScore;
            birds = new List<int>(src.birds);
            
            isPiao = src.isPiao;
            piaoBalance = src.piaoBalance;
            showPiaoBalance = src.showPiaoBalance;
        }
    }
}
