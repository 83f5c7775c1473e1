namespace SITUAN.Comm
{
    /// <summary>
    /// 问话：the quick questions a player can ask the table. The value is the id sent to the server,
    /// the index of the select view's button titles and of the audio manager's clips; the name is
    /// the text of the question bubble.
    /// </summary>
    public enum PopQuestionType
    {
        我出 = 0,
        你出 = 1,
        下分 = 2,
        二 = 3,
        王 = 4,
        单 = 5,
        对子 = 6,
        三张 = 7,
        别出 = 8,
        要牌 = 9,
    }
}
