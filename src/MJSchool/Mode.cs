/*
 * COUNT (2) counts the real modes; None is -1, outside that range.
 */
using UnityEngine;
using Logger = DebugWrapper.Logger;
using static DebugWrapper;

namespace MJSchool
{
    public enum Mode
    {
        None   = -1,
        Normal =  0,
        Devil  =  1,

        COUNT  =  2,
    }
}
