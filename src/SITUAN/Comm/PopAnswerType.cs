namespace SITUAN.Comm
{
    /// <summary>
    /// 答话：the quick answers a player can give (a count, or yes/no/some/many). The value is the id
    /// sent to the server, the index of the select view's button titles and of the audio manager's
    /// clips; the name is the text of the answer bubble.
    /// </summary>
    public enum PopAnswerType
    {
        零 = 0,
        一 = 1,
        二 = 2,
        三 = 3,
        四 = 4,
        五 = 5,
        六 = 6,
        好的 = 7,
        不行 = 8,
        一般 = 9,
        很多 = 10,
    }
}
