/*
 * Show activates this game object and then plays two inspector-assigned playlists, the background
 * one first and the image one second.
 */
using UnityEngine;
using Components;
using Components.UIAnimation;

namespace MITEDEX
{
    public class BirdAnimation : MonoBehaviour
    {
        [SerializeField]
        private UIAnimationPlaylist m_BgAnimatioin;
        [SerializeField]
        private UIAnimationPlaylist m_ImageAnimatioin;
        public void Show()
        {
            gameObject.SetActive(true);
            m_BgAnimatioin.Play();
            m_ImageAnimatioin.Play();
        }
    }
}
