// Stand-in for the GCloud Voice SDK (namespace gcloud_voice): the part files import the namespace and take nothing
// from it; it holds the SDK's error-code enum. No voice is recorded or played.
namespace gcloud_voice
{
    public enum GCloudVoiceErr
    {
        GCLOUD_VOICE_SUCC = 0,
    }
}
