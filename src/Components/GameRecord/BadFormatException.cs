using System;

namespace Components.GameRecord
{
    /// <summary>
    /// A record file that is cut short or is no record at all.
    /// </summary>
    public class BadFormatException : Exception
    {
        public BadFormatException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }
}
