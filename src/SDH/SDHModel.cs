/*
 * Serializable value types for the SDH screens: a per-player asked score with voice info,
 * rank-matching entries that pick an animation or name models for a score rank and level, and a
 * text style that round-trips through a compact string. The two matching structs share one rule.
 * RankTextStyle's Serialize and Deserialize must agree on the same format.
 */
using Components;
using ChinesePokerAI;
using UnityEngine;
using System;

namespace SDH
{
    [Serializable]
    public struct PlayerScore
    {
        public static PlayerScore Empty = new PlayerScore(-999, default(GameBase.PlayerVoiceInfo));
        public PlayerScore(int score, GameBase.PlayerVoiceInfo voice)
        {
            this.score = score;
            this.voice = voice;
        }
        public int score;
        public GameBase.PlayerVoiceInfo voice;
    }

    [Serializable]
    public struct RankAnim
    {
        public ScoreRank Rank;
        public int Level;
        public GameObject AnimRoot;

        /// <summary>
        /// An entry with Rank Invalid matches by level alone. A queried rank ordered below Player,
        /// or a level of 0 or less, matches by rank alone; otherwise both must agree. For example,
        /// an entry (Player, 2) matches (Player, 2) and (Player, 0) but not (Player, 3).
        /// </summary>
        public bool IsMatch(ScoreRank rank, int level)
        {
            if (this.Rank == ScoreRank.Invalid)
                return level == this.Level;
            else if ((int)rank < (int)ScoreRank.Player || level <= 0)
                return rank == this.Rank;
            else
                return rank == this.Rank && level == this.Level;
        }
    }

    [Serializable]
    public struct RankModel
    {
        public ScoreRank Rank;
        public int Level;
        public GameObject[] NameModels;

        /// <summary>
        /// Same matching rule as RankAnim.IsMatch; the two must stay in step.
        /// </summary>
        public bool IsMatch(ScoreRank rank, int level)
        {
            if (this.Rank == ScoreRank.Invalid)
                return level == this.Level;
            else if ((int)rank < (int)ScoreRank.Player || level <= 0)
                return rank == this.Rank;
            else
                return rank == this.Rank && level == this.Level;
        }
    }


    [Serializable]
    public class RankTextStyle
    {
        public ScoreRank rank;
        public int fontSize = 84;
        public Color color1 = Color.white;
        public Color color2 = Color.white;
        public Color color3 = Color.white;

        /// <summary>
        /// The format is rank$fontSize:c1,c2,c3 with RGBA hex and no '#'; for example, rank 2 at
        /// size 84 in white gives 2$84:FFFFFFFF,FFFFFFFF,FFFFFFFF.
        /// </summary>
        public string Serialize()
        {
            return string.Format("{0}${1}:{2},{3},{4}", (int)rank, fontSize,
                ColorUtility.ToHtmlStringRGBA(color1), ColorUtility.ToHtmlStringRGBA(color2), ColorUtility.ToHtmlStringRGBA(color3));
        }

        public static RankTextStyle Deserialize(string data)
        {
            // Splits only at the first ':' so the left part holds rank and size and the right part
            // the colors.
            string[] dataArray = data.Split(new[] { ':' }, 2);
            string[] rankSizeArray = dataArray[0].Split('$');
            int rankValue;
            if (!int.TryParse(rankSizeArray[0], out rankValue))
                throw new InvalidCastException(string.Format("Invalid rank value: {0}", rankSizeArray[0]));
            int fontSize = 84;
            // The font size is optional and is checked when present; when absent it keeps the
            // default of 84.
            if (rankSizeArray.Length > 1 && !int.TryParse(rankSizeArray[1], out fontSize))
                throw new InvalidCastException(string.Format("Invalid font size: {0}", rankSizeArray[1]));

            string[] colorStrArray = dataArray[1].Split(',');
            // Colors beyond the first three are ignored.
            if (colorStrArray.Length < 3)
                throw new InvalidCastException(string.Format("Not enough colors: {0}", dataArray[1]));

            var color1 = ParseColor(colorStrArray, 0);
            var color2 = ParseColor(colorStrArray, 1);
            var color3 = ParseColor(colorStrArray, 2);
            return new RankTextStyle { rank = (ScoreRank)rankValue, fontSize = fontSize, color1 = color1, color2 = color2, color3 = color3 };
        }

        private static Color ParseColor(string[] colorStrs, int index)
        {
            Color color;
            // Serialize wrote the hex without '#', so it is added back before parsing.
            if (!ColorUtility.TryParseHtmlString("#" + colorStrs[index], out color))
                throw new InvalidCastException(string.Format("Invalid color{0}: {1}", index, colorStrs[index]));
            return color;
        }
    }

}
