using System.Collections.Generic;

namespace GameBase.RestHttp
{
    /// <summary>
    /// A plain description of a REST call. Cookie starts empty, not null.
    /// </summary>
    public class HttpRequest
    {
        /// <summary>
        /// url
        /// </summary>
        public string Url;
        /// <summary>
        /// method
        /// </summary>
        public string Method;
        /// <summary>
        /// headers
        /// </summary>
        public Dictionary<string, string> Headers;
        /// <summary>
        /// parameter
        /// </summary>
        public IDictionary<string, string> Parameters;
        /// <summary>
        /// parameter
        /// </summary>
        public IDictionary<string, object> Data;
        /// <summary>
        /// timeout second.
        /// </summary>
        public int TimeoutSec;
        /// <summary>
        /// cookie.
        /// </summary>
        public string Cookie = "";
    }
}
