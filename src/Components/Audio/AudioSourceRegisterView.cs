/*
 * Scene component that registers its configured AudioSource, slot and group with the hub when it
 * receives the scene event hub. It unregisters them when destroyed.
 */
using Components.EventHubSystem;
using UnityEngine;

namespace Components.Audio
{
    /// <summary>
    /// 将AudioSource注册到EventHub中, 由AudioPlayerHub接收
    /// </summary>
    public class AudioSourceRegisterView : MonoBehaviour, IEventListenerInScene
    {
        [SerializeField] private AudioSource audioSource;
        [SerializeField] private AudioSourceType audioSourceType;
        [SerializeField] private AudioGroupType audioGroupType;
        private IEventHubForScene _hub;
        public void RegisterEventHub(IEventHubForScene hub)
        {
            _hub = hub;
            _hub.Publish(new AudioSourceRegisterEvent(true, audioSource, audioSourceType, audioGroupType));
        }

        public void OnDestroy()
        {
            // Only a hub that was received is notified. The hub ignores the removal if another
            // source has since taken the slot.
            _hub?.Publish(new AudioSourceRegisterEvent(false, audioSource, audioSourceType, audioGroupType));
        }
    }
}
