// Stand-in for ZenFulcrum Embedded Browser (ZenFulcrum.EmbeddedBrowser.Browser.Resize, afterResize): the browser's
// texture, blank, remade at each size.
using System;
using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
    public partial class Browser
    {
        public event Action<Texture2D> afterResize = t => { };

        public Texture2D Texture { get; private set; }

        public void Resize(int width, int height)
        {
            Width = width;
            Height = height;
            Texture = new Texture2D(width, height);
            afterResize(Texture);
        }
    }
}
