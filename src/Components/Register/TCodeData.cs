using UnityEngine;

namespace Components.Register
{
    /// <summary>
    /// A fetched picture check code: its key, its picture, and the code typed against it.
    /// </summary>
    public class TCodeData
    {
        public bool isSucc;
        public string token;
        public Texture2D texture;
        public string code;
    }
}
