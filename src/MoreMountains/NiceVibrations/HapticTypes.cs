using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    /// <summary>
    /// an enum containing test estimations of the haptic type
    /// </summary>
    public enum HapticTypes
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,
        /// <summary>
        /// The haptic feedback that occurs when toggling a switch, adjusting a slider, or reaching the end of certain scrolling views
        /// </summary>
        Selection = 1,
        /// <summary>
        /// The haptic feedback that occurs when an action completes successfully
        /// </summary>
        Success = 2,
        /// <summary>
        /// The haptic feedback that occurs when warning the person about a potentially dangerous situation
        /// </summary>
        Warning = 3,
        /// <summary>
        /// The haptic feedback that occurs when an action fails
        /// </summary>
        Failure = 4,
        /// <summary>
        /// The haptic feedback that indicates an impact between two light objects
        /// </summary>
        LightImpact = 5,
        /// <summary>
        /// The haptic feedback that indicates an impact between two objects
        /// </summary>
        MediumImpact = 6,
        /// <summary>
        /// The haptic feedback that indicates an impact between two heavy objects
        /// </summary>
        HeavyImpact = 7,
    }
}
