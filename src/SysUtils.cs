using UnityEngine;

/// <summary>
/// Device helpers of the register and login flow.
/// </summary>
public static class SysUtils
{
    /// <summary>
    /// The device's unique id, as the engine reports it.
    /// </summary>
    public static string getUDID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
}
