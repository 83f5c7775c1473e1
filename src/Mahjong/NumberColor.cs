using System;
using UnityEngine;

namespace Mahjong
{
    /// <summary>
    /// Top and bottom colours of a number's vertical gradient.
    /// </summary>
    [Serializable]
    public class NumberColor
    {
        public Color topColor = Color.white;
        public Color bottomColor = Color.white;
    }
}
