// Stand-in for BestHTTP (BestHTTP.HTTPResponse.DataAsTexture2D): the body loaded into a texture.
using UnityEngine;

namespace BestHTTP
{
    public partial class HTTPResponse
    {
        Texture2D _texture;

        public Texture2D DataAsTexture2D
        {
            get
            {
                if (Data == null)
                {
                    return null;
                }
                if (_texture == null)
                {
                    _texture = new Texture2D(0, 0);
                    _texture.LoadImage(Data);
                }
                return _texture;
            }
        }
    }
}
