using System;

namespace Common.SpeedMode
{
    /// <summary>
    /// One speed-mode field the server offers (s_CtrlSpeedMode_Fields): its level and the bet
    /// multiple.
    /// </summary>
    [Serializable]
    public class SpeedModeFieldInfo
    {
        public uint level;
        public ulong multiple;

        /// <summary>
        /// The room name the cut scene shows for the field.
        /// </summary>
        public string DisplayName
        {
            get { return string.Format("极速场 {0}倍", multiple); }
        }
    }
}
