namespace NORNERIOMatchThree.Runtime.Components.Game.MatchThree.OutData
{
    /// <summary>
    /// A round's figures the game hands out for the server event: the previous and the current
    /// score, the matches made and the blocks they hit, and the time left of the round's total.
    /// </summary>
    public class MatchThreeOutData
    {
        public int LastScore;
        public int NowScore;
        public int MatchCount;
        public int MatchHits;
        public int RemainTimeCount;
        public int TotalTimeCount;
    }
}
