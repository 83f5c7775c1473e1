/*
 * Highlight kinds for tiles; None is 0, the default.
 */
using UnityEngine;

namespace Mahjong
{
    public enum TileHighlightType
    {
        None  = 0,
        Laizi = 1,
    }
}
