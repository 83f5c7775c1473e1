using System;
using UnityEngine;

namespace Mahjong
{
    /// <summary>
    /// A small set of audio sources for the tile tones: each Play takes the next source in turn,
    /// so quick tones overlap instead of cutting each other off, and plays it at the given pitch.
    /// </summary>
    public class TileMusicBoxPlayer : MonoBehaviour
    {
        [SerializeField]
        private AudioSource[] _boxes = null;

        private int _next;

        public void Play(float pitch, Action<AudioSource> play)
        {
            var box = _boxes[_next];
            _next = (_next + 1) % _boxes.Length;
            box.pitch = pitch;
            play(box);
        }
    }
}
