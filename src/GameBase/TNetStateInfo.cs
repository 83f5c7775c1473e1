namespace GameBase
{
    /// <summary>
    /// A change of a connection's state, with the text that tells what happened (an error's
    /// message when the state is an error).
    /// </summary>
    public struct TNetStateInfo
    {
        public TNetState state;
        public string info;
    }
}
