/*
 * Prop store sound player whose two methods each play a clip assigned in the Inspector through the
 * playOneShot of the AudioSourceMgr base.
 */
using UnityEngine;
using GameBase;

namespace Components.Prop
{
    /// <summary>
    /// 道具商店挂载的音乐
    /// </summary>
    public class PropAudioSourceMgr : AudioSourceMgr<PropAudioSourceMgr>
    {

        /// <summary>
        /// Set in the Inspector and played by PlayGetReward; nothing in this class assigns it in
        /// code.
        /// </summary>
        [SerializeField]
        private AudioClip getRewardClip;

        [SerializeField]
        private AudioClip broadcastClip;

        /// <summary>
        /// 获得奖励
        /// </summary>
        public void PlayGetReward()
        {
            playOneShot(getRewardClip);
        }


        /// <summary>
        /// 广播
        /// </summary>
        public void PlayBroadcastClip()
        {
            playOneShot(broadcastClip);
        }


    }
}
