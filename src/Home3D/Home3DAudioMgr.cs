/*
 * Scene singleton that plays the hall's looping background music on the BGM source and a one-shot
 * clip after a club is created. Both sounds go through App.audioPlayer.
 */
using Components;
using Components.Audio;
using UnityEngine;

namespace Home3D
{
    /// <summary>
    /// 大厅背景音乐
    /// </summary>
    public class Home3DAudioMgr : SingletonSceneMonoBehaviour<Home3DAudioMgr>
    {
        /// <summary>
        /// 背景音乐
        /// </summary>
        [SerializeField]
        private AudioClip backgroundMusic;

        /// <summary>
        /// 创建俱乐部音乐
        /// </summary>
        [SerializeField]
        private AudioClip m_createConsortiaSuccClip;

        /// <summary>
        /// Callers must start the music, because nothing here plays it on its own.
        /// </summary>
        public void PlayBackgroundMusic()
        {
            App.audioPlayer.PlayLoop(backgroundMusic,AudioSourceType.BGM);
        }

        public void playCreateConsortiaSuccess()
        {
            App.audioPlayer.PlayOneShot(m_createConsortiaSuccClip);
        }
    }
}
