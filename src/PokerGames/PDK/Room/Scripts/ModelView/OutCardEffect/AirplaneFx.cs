using GameBase;
using UnityEngine;

namespace PokerGames.PDK.Room.Scripts.ModelView.OutCardEffect
{
    /// <summary>
    /// One airplane fly-by: plays the clip of the seat that played the airplane and removes
    /// itself when the clip ends. seatAnimations is indexed by the integer value of TSeatType.
    /// </summary>
    public class AirplaneFx : MonoBehaviour
    {
        [ArrayLabel("座位0", "座位1", "座位2", "座位3", "座位4")]
        public AnimationClip[] seatAnimations;

        [SerializeField]
        private Animation _animation;

        public void Play(TSeatType st)
        {
            var clip = seatAnimations[(int)st];
            _animation.AddClip(clip, clip.name);
            _animation.Play(clip.name);
            Destroy(gameObject, clip.length);
        }
    }
}
