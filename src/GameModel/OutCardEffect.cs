/*
 * Wraps an Animator so callers can fire its "play" trigger through PlayEffect.
 */
using BestHTTP.JSON;
using UnityEngine;

namespace GameModel
{
    public class OutCardEffect : MonoBehaviour
    {
        public Animator Animator;

        void Start()
        {
        }

        void Update()
        {
        }

        public void PlayEffect()
        {
            Animator.SetTrigger("play");
        }
    }
}
