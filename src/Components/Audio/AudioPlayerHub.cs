/*
 * Plays clips through AudioSources registered per AudioSourceType, each tagged with an
 * AudioGroupType. Sources come from register and unregister events or direct calls. Play, stop and
 * group on/off events arrive from the event hub when one is given, or can be made as direct calls.
 * Whether a clip may sound depends on both the per-group switch and a global mute. Changing either
 * one stops or restarts only the looping sources. One-shots are simply skipped while playback is
 * not allowed. Dispose releases the hub subscriptions.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ViewComponents.Data;
using Components.EventHubSystem;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Debug;
using ViewComponents.Async;
using UnityEngine;
using ILogger = Nornerio.Bamboo.Debug.ILogger;
using Object = UnityEngine.Object;

namespace Components.Audio
{
    /// <summary>
    /// 负责接收AudioSourceRegisterEvent，将已注册的AudioSource在收到AudioPlayEvent时播放音乐
    /// </summary>
    public class AudioPlayerHub : IAudioPlayer, IDisposable
    {
        private const string TAG = nameof(AudioPlayerHub);
        private readonly DisposableEventHub _eventHub;
        /// <summary>
        /// Groups with no stored entry count as on.
        /// </summary>
        private readonly Map<AudioGroupType, AudioGroupOnData> groups = new Map<AudioGroupType, AudioGroupOnData>();
        /// <summary>
        /// Holds one source per slot; registering again under the same slot replaces the earlier
        /// source.
        /// </summary>
        private readonly Map<AudioSourceType, AudioSourceData> sources = new Map<AudioSourceType, AudioSourceData>();
        private readonly ILogger _logger;
        /// <summary>
        /// The global mute overrides every group switch; see CanPlay.
        /// </summary>
        private bool isMuteAll = false;
        public Action<AudioGroupType, bool> onSetAudioSourceOn;

        /// <summary>
        /// Without an event hub, nothing is subscribed. Callers must then use the public methods,
        /// and Dispose does nothing.
        /// </summary>
        public AudioPlayerHub(EventHub eventHub = null, ILogger logger = null)
        {
            _logger = logger;
            if (eventHub == null)
            {
                return;
            }

            _eventHub = new DisposableEventHub(eventHub);
            _eventHub.Register<AudioSourceRegisterEvent>(Receive);
            _eventHub.Register<AudioGroupOnData>(Receive);
            _eventHub.Register<AudioPlayEvent>(Receive);
            _eventHub.Register<AudioSourceStopEvent>(Receive);
        }

        public void Dispose()
        {
            _eventHub?.Dispose();
        }

        private void Receive(AudioSourceRegisterEvent eve)
        {
            if (eve.IsRegister)
            {
                Register(eve.AudioSourceType, eve.AudioSource, eve.AudioGroupType);
            }
            else
            {
                Unregister(eve.AudioSourceType, eve.AudioSource);
            }
        }

        public bool IsMuteAll
        {
            get => isMuteAll;
            set
            {
                // Unchanged values return early, so repeated assignments do not restart loops.
                // Unmuting resumes a looping source only if its group is on.
                if (isMuteAll != value)
                {
                    isMuteAll = value;
                    sources.Values.Where(d => d?.IsLooping() ?? false).ForEach(d =>
                    {
                        if (isMuteAll)
                        {
                            d.source.Stop();
                        }
                        else if (IsAudioGroupOn(d.groupType))
                        {
                            d.source.Play();
                        }
                    });
                }
            }
        }

        public bool SetAudioGroupOn(AudioGroupType type, bool isOn)
        {
            // The old state is read before storing the new one, so the loop below can tell whether
            // anything actually changed.
            var oldOn = IsAudioGroupOn(type);
            groups.Assoc(type, new AudioGroupOnData(type, isOn));
            foreach (var source in sources.Values)
            {
                if (source.groupType == type && source.IsLooping() && oldOn != isOn)
                {
                    // CanPlay also checks the global mute. Switching a group on while everything
                    // is muted therefore stops its loops rather than playing them.
                    if (CanPlay(type))
                    {
                        source.source.Play();
                    }
                    else
                    {
                        source.source.Stop();
                    }
                }
            }
            // The callback fires on every call, even when the state did not change.
            onSetAudioSourceOn?.Invoke(type, isOn);
            return isOn;
        }

        public bool ToggleAudioGroupOn(AudioGroupType type)
        {
            return SetAudioGroupOn(type, !IsAudioGroupOn(type));
        }

        public bool IsAudioGroupOn(AudioGroupType type)
        {
            // A null lookup result means the group was never set, which counts as on.
            return groups[type]?.IsOn ?? true;
        }

        private void Receive(AudioGroupOnData data)
        {
            SetAudioGroupOn(data.AudioGroupType, data.IsOn);
        }

        public bool CanPlay(AudioGroupType type)
        {
            return !IsMuteAll && IsAudioGroupOn(type);
        }

        public void Register(AudioSourceType type, AudioSource audioSource,
            AudioGroupType groupType = AudioGroupType.Sound)
        {
            // audioSource is dereferenced for logging, so it must not be null.
            _logger?.Log($"{TAG}, Register {type}, {audioSource.name}.");
            sources.Assoc(type, new AudioSourceData
            {
                groupType = groupType,
                source = audioSource
            });
        }

        public void Unregister(AudioSourceType type, AudioSource audioSource)
        {
            _logger?.Log($"{TAG}, Unregister {type}, {audioSource.name}.");
            // Removes the slot only if it still holds this same AudioSource. This prevents an
            // older view being destroyed from dropping a newer source registered under the same
            // slot.
            if (sources[type]?.source == audioSource)
            {
                sources.Dissoc(type);
            }
        }

        private async Task Receive(AudioPlayEvent eve)
        {
            if (eve.IsLoop)
            {
                PlayLoop(eve.AudioClip, eve.AudioSourceType);
            }
            else
            {
                // The returned duration is the clip length, or 0 when nothing played. The
                // handler's task therefore finishes about when the one-shot ends.
                await new WaitForSeconds(PlayOneShot(eve.AudioClip, eve.AudioSourceType));
            }
        }

        private void Receive(AudioSourceStopEvent data)
        {
            // Stop also clears the clip and loop flag, so later mute or group changes will not
            // restart this source.
            sources[data.AudioSourceType]?.Stop();
        }

        public float PlayOneShot(AudioClip audioClip, AudioSourceType type = AudioSourceType.Sound)
        {
            if (audioClip == null)
            {
                _logger?.Log("AudioPlayerHub, PlayOneShot failed, audioClip is null.");
                return 0;
            }

            _logger?.Log($"{TAG}, PlayOneShot, {type}, {audioClip.name}, {isMuteAll}");
            var item = sources[type];
            // Returns 0 when no source is registered for the slot or its group may not play. That
            // 0 is the same duration as a null clip.
            if (item == null || !CanPlay(item.groupType))
            {
                return 0;
            }

            return item.PlayOneShot(audioClip);
        }

        public void PlayLoop(AudioClip audioClip, AudioSourceType type = AudioSourceType.BGM)
        {
            var data = sources[type];
            // The clip and loop flag are set even when playback is not allowed. A later unmute or
            // group switch then finds the source looping and starts it.
            data?.SetLoop(audioClip, CanPlay(data.groupType));
            _logger?.Log($"{TAG}, PlayLoop, {type}, {audioClip.name}, {isMuteAll}");
        }

        /// <summary>
        /// Calls through IAudioPlayer always use the Sound slot.
        /// </summary>
        float IAudioPlayer.PlayOneShot(AudioClip audioClip)
        {
            return PlayOneShot(audioClip);
        }
    }
}
