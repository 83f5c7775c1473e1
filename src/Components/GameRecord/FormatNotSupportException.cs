using System;

namespace Components.GameRecord
{
    /// <summary>
    /// A record file written in a format version this client cannot read.
    /// </summary>
    public class FormatNotSupportException : Exception
    {
        public FormatNotSupportException(string message) : base(message)
        {
        }
    }
}
