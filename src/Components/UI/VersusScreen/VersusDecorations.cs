/*
 * Bit flags for optional versus-screen decorations. Each value is a distinct power of two, so
 * decorations combine with | and are tested with &.
 */
using System;
using Environment = System.Environment;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.UI;
using Components;
using Components.Timeline;

namespace Components.UI.VersusScreen
{
    [Flags]
    public enum VersusDecorations
    {
        None       = 0,
        Background = 1,
        Sofa       = 2,
        /// <summary>
        /// The dealer's halo.
        /// </summary>
        Halo       = 4,
        /// <summary>
        /// Background|Sofa|Halo is 1|2|4 = 7, so All turns on every decoration.
        /// </summary>
        All        = Background|Sofa|Halo,
    }
}
