namespace PHZ
{
    /// <summary>
    /// Message tags of the zipai room: the room tags of GameMsgType, the fan-xing tag under the name the messages use,
    /// and the tags of the fan-xing money and great-win messages.
    /// </summary>
    public class Protocol : GameMsgType
    {
        public const string sg_FanXing = sg_Fan_Xin;

        public const string sg_FanXing_Money = "<sg_Fan_Xin_Money>";

        public const string s_GreatWin = "<s_Great_Win>";
    }
}
