// Stand-in for the Unity engine's audio (AudioSource, AudioClip, AudioListener, AudioSettings; UnityEngine.Audio's
// AudioMixer and AudioMixerGroup): they hold their state; no sound is played. A playing source counts its time by the
// player's frames and stops at the end of a clip that does not loop; a source keeps the last one-shot (LastOneShot).
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }
    public enum AudioClipLoadType { DecompressOnLoad = 0, CompressedInMemory = 1, Streaming = 2 }
    public enum AudioVelocityUpdateMode { Auto = 0, Fixed = 1, Dynamic = 2 }
    public enum FFTWindow { Rectangular = 0, Triangle = 1, Hamming = 2, Hanning = 3, Blackman = 4, BlackmanHarris = 5 }

    public sealed class AudioClip : Object
    {
        float[] m_Data = new float[0];
        public float length => frequency == 0 ? 0f : (float)samples / frequency;
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public bool isReadyToPlay => true;
        /// <summary>
        /// Fixed values here: Unity reports the load type and load state from the clip's import
        /// settings and its actual loading.
        /// </summary>
        public AudioClipLoadType loadType => AudioClipLoadType.DecompressOnLoad;
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
        public bool preloadAudioData => true;
        public bool loadInBackground => false;
        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;
        public bool GetData(float[] data, int offsetSamples) { Array.Copy(m_Data, offsetSamples, data, 0, Math.Max(0, Math.Min(data.Length, m_Data.Length - offsetSamples))); return true; }
        public bool SetData(float[] data, int offsetSamples)
        {
            // The buffer grows past the end here while samples and length stay as created; a Unity
            // clip keeps the length it was created with.
            if (m_Data.Length < offsetSamples + data.Length) Array.Resize(ref m_Data, offsetSamples + data.Length);
            Array.Copy(data, 0, m_Data, offsetSamples, data.Length);
            return true;
        }
        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => Create(name, lengthSamples, channels, frequency, stream, null, null);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback) => Create(name, lengthSamples, channels, frequency, stream, pcmreadercallback, null);
        /// <summary>
        /// Both PCM callbacks and the stream flag are ignored, so the data starts as zeros; Unity
        /// calls the reader callback to fill the clip.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, m_Data = new float[lengthSamples * channels] };
    }

    public sealed class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        float m_Time, m_StartedAt;
        bool m_Playing, m_Paused;
        int m_LastFrame;
        public AudioClip clip { get => m_Clip; set { m_Clip = value; } }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool ignoreListenerPause { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        // Playing: until the clip's length has run on the player's clock (a looping or clip-less source plays on).
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused) return false;
                if (!loop && m_Clip != null && m_Clip.length > 0f && Time.time - m_StartedAt >= m_Clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch))) m_Playing = false;
                return m_Playing;
            }
        }
        public float time
        {
            get => !m_Playing ? m_Time : m_Paused ? m_Time : (Time.time - m_StartedAt) * pitch;
            set { m_Time = value; m_StartedAt = Time.time - value / (pitch == 0 ? 1 : pitch); }
        }
        public int timeSamples { get => m_Clip == null ? 0 : (int)(time * m_Clip.frequency); set => time = m_Clip == null ? 0 : (float)value / m_Clip.frequency; }
        public void Play() { m_Playing = true; m_Paused = false; m_StartedAt = Time.time; m_Time = 0f; }
        /// <summary>
        /// Starts at once, ignoring the delay, unlike Unity; PlayScheduled and SetScheduledEndTime
        /// below also ignore their times.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) { Play(); m_StartedAt += delay; }
        public void PlayScheduled(double time) => Play();
        public void SetScheduledEndTime(double time) { }
        public void Stop() { m_Playing = false; m_Paused = false; m_Time = 0f; }
        public void Pause() { if (m_Playing && !m_Paused) { m_Time = time; m_Paused = true; } }
        public void UnPause() { if (m_Paused) { m_Paused = false; m_StartedAt = Time.time - m_Time; } }
        // No sound: the stand-in keeps the last clip played as a one-shot (not Unity's API; a test reads it).
        public AudioClip LastOneShot { get; private set; }
        public void PlayOneShot(AudioClip clip) { LastOneShot = clip; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { LastOneShot = clip; }
        /// <summary>
        /// Does nothing here; Unity creates a temporary object with its own source that plays the
        /// clip and is destroyed afterwards.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
        /// <summary>
        /// Clears the array to zeros here, while Unity fills it with the source's current spectrum
        /// or output samples.
        /// </summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) => Array.Clear(samples, 0, samples.Length);
        public void GetOutputData(float[] samples, int channel) => Array.Clear(samples, 0, samples.Length);
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) => Array.Clear(samples, 0, samples.Length);
        public static void GetOutputData(float[] samples, int channel) => Array.Clear(samples, 0, samples.Length);
    }

    public enum AudioSpeakerMode { Mono = 1, Stereo = 2, Quad = 3, Surround = 4, Mode5point1 = 5, Mode7point1 = 6, Prologic = 7 }

    public struct AudioConfiguration
    {
        public AudioSpeakerMode speakerMode;
        public int dspBufferSize;
        public int sampleRate;
        public int numRealVoices;
        public int numVirtualVoices;
    }

    public sealed class AudioSettings
    {
        static AudioConfiguration s_Config = new AudioConfiguration { speakerMode = AudioSpeakerMode.Stereo, dspBufferSize = 1024, sampleRate = 44100, numRealVoices = 32, numVirtualVoices = 512 };
        /// <summary>
        /// Read from the player's real-time clock here; in Unity this is the audio system's own
        /// clock, counted from samples processed.
        /// </summary>
        public static double dspTime => Time.realtimeSinceStartup;
        public static int outputSampleRate { get => s_Config.sampleRate; set => s_Config.sampleRate = value; }
        public static AudioSpeakerMode speakerMode { get => s_Config.speakerMode; set => s_Config.speakerMode = value; }
        public static AudioConfiguration GetConfiguration() => s_Config;
        public static bool Reset(AudioConfiguration config) { s_Config = config; OnAudioConfigurationChanged?.Invoke(false); return true; }
        public delegate void AudioConfigurationChangeHandler(bool deviceWasChanged);
        public static event AudioConfigurationChangeHandler OnAudioConfigurationChanged;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => new AudioMixerGroup[0];
        public AudioMixerSnapshot FindSnapshot(string name) => new AudioMixerSnapshot { name = name };
        /// <summary>
        /// Any name is stored and true returned here; Unity returns false for a name that is not an
        /// exposed mixer parameter.
        /// </summary>
        public bool SetFloat(string name, float value) { m_Params[name] = value; return true; }
        public bool ClearFloat(string name) => m_Params.Remove(name);
        public bool GetFloat(string name, out float value) => m_Params.TryGetValue(name, out value);
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) { }
    }
    public class AudioMixerGroup : Object { public AudioMixer audioMixer { get; set; } }
    public class AudioMixerSnapshot : Object { public AudioMixer audioMixer { get; set; } public void TransitionTo(float timeToReach) { } }
}
