namespace Components.Chat
{
    /// <summary>
    /// A team member online on the chat server, from one "a,b,c" entry of the member list.
    /// </summary>
    public class OnlineUserInfo
    {
        public readonly string UserName;
        public readonly string NickName;
        public readonly string State;

        public OnlineUserInfo(string userName, string nickName, string state)
        {
            UserName = userName;
            NickName = nickName;
            State = state;
        }
    }
}
