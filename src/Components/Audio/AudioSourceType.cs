namespace Components.Audio
{
    /// <summary>
    /// Three playback slots. Each alias shares a value with one of them, so UI and Sound, for
    /// example, address the same registered source.
    /// </summary>
    public enum AudioSourceType
    {
        Sound = 0,
        BGM = 1,
        Player = 2,

        // Names other callers use for the same slots.
        SYSTEM = Sound,
        system = Sound,
        Audio = Sound,
        AudioAssistant = Sound,
        UI = Sound,
        BACKGROUND = BGM,
        background = BGM,
        MUSIC_AUDIO_SOURCE = BGM,
        TRASHTALK_SELF = Player,
        PlayerEffect = Player,
    }
}
