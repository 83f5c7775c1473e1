using System;

namespace GameBase
{
    /// <summary>
    /// The message head ("&lt;sg_Xxx&gt;") that the first field of a server message carries; read by
    /// CommHelper.FetchHeader to map heads to request and response types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = true)]
    public class CommHeaderAttribute : Attribute
    {
        public string header;

        public CommHeaderAttribute(string header)
        {
            this.header = header;
        }
    }
}
