/*
 * Result codes: Ok is zero and NotSupport is -10000.
 */
using UnityEngine;
using UnityEngine.Networking;
using Logger = DebugWrapper.Logger;

namespace Components.Update
{
    public enum VApkPathcResult
    {
        NotSupport = -10000,
        Ok         =  0,
    }
}
