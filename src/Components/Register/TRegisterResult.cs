namespace Components.Register
{
    /// <summary>
    /// The server's answer to a register: on success the account to log in with, else the
    /// server's message.
    /// </summary>
    public class TRegisterResult
    {
        public bool isSucc;
        public string message;
        public string userName;
        public string password;
    }
}
