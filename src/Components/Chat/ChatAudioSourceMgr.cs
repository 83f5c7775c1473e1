/*
 * Plays the chat's new-message, toggle-on and toggle-off sounds by handing the matching
 * Inspector-assigned clip to the base class's playOneShot.
 */
using UnityEngine;

namespace Components.Chat
{
    public class ChatAudioSourceMgr : GameBase.AudioSourceMgr<ChatAudioSourceMgr>
    {
        [SerializeField]
        private AudioClip newMsgClip;

        [SerializeField]
        private AudioClip toggleOnClip;

        [SerializeField]
        private AudioClip toggleOffClip;

        public void PlayNewMessage()
        {
            playOneShot(newMsgClip);
        }

        public void PlayToggleOn()
        {
            playOneShot(toggleOnClip);
        }

        public void PlayToggleOff()
        {
            playOneShot(toggleOffClip);
        }
    }
}
