using Logger = DebugWrapper.Logger;

namespace Mahjong.Tests
{
    public enum Notes
    {
        /// <summary>
        /// Semitones from C, so a value plus 12 gives the same note an octave up; COUNT is 12.
        /// </summary>
        C   = 0,
        CSharp,
        D,
        DSharp,   // also EFlat
        E,
        F,
        FSharp,   // also GFlat
        G,
        GSharp,   // also AFlat
        A,
        ASharp,   // also BFlat
        B,

        COUNT,
    }
}
