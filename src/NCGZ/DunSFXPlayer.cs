/*
 * At Start, plays the audio manager's Dun effect once, and skips it when no manager instance
 * exists.
 */
using UnityEngine;

namespace NCGZ
{
    public class DunSFXPlayer : MonoBehaviour
    {

        private void Start()
        {
            if (PokerAudioManager<NCGZAudioManager>.Instance != null)
            {
                PokerAudioManager<NCGZAudioManager>.Instance.PlayDunFx();
            }
        }

    }

}
