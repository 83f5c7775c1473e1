using System;

namespace Mahjong
{
    /// <summary>
    /// One fan of a winning hand as the server names it, with its score.
    /// </summary>
    [Serializable]
    public struct WinInfo
    {
        public string type;
        public int score;

        public WinInfo(string type, int score)
        {
            this.type = type;
            this.score = score;
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", type, score);
        }
    }
}
