// Stand-in for BestHTTP (BestHTTP.HTTPManager): the stand-in's one setting. Requests go only to this machine: a
// request or event source whose Uri is not a loopback address (localhost, 127.0.0.0/8, ::1) is not sent and ends
// in the Error state, as a failed connection would.
using System;

namespace BestHTTP
{
    public static class HTTPManager
    {
        /// <summary>True (the default): only loopback addresses are reached.</summary>
        public static bool SendOnlyToThisMachine { get; set; } = true;

        internal static void CheckReachable(Uri uri)
        {
            if (SendOnlyToThisMachine && !uri.IsLoopback)
            {
                throw new System.Net.Http.HttpRequestException($"{uri.Host} is not this machine: the BestHTTP stand-in sends only to loopback addresses");
            }
        }
    }
}
