/*
 * A serializable record of one round's bird phase: the flop tile and point, the bird tiles and
 * hits, the bird score and the rule type, all filled by the room controller's handlers.
 */
using System.Collections.Generic;

namespace MITEDEX
{
    [System.Serializable]
    public class MITEDEXBirdResultData
    {
        public Mahjong.WindDirection winner;

        /// <summary>
        /// This is true only when the winner's direction equals South. OnWall, the value set when
        /// no one wins, gives false.
        /// </summary>
        public bool isWinner { get { return winner == Mahjong.WindDirection.South; } }

        public int moTile;
        public int moPoint;
        public List<int> tiles;
        public List<int> hits;
        public int birdScore;
        public MITEDEX.Comm.BirdRuleType ruleType = MITEDEX.Comm.BirdRuleType.Fan6Niao;

        public MITEDEXBirdResultData()
        {
            tiles = new List<int>();
            hits = new List<int>();
        }
    }
}
