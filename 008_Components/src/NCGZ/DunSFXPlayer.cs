using UnityEngine;

namespace NCGZ
{
    public class DunSFXPlayer : MonoBehaviour
    {

        private void Start()
        {
            // Skipped silently when no audio manager exists in the scene.
            if (Common.PokerAudioManager<NCGZAudioManager>.Instance != null)
            {
                Common.PokerAudioManager<NCGZAudioManager>.Instance.PlayDunFx();
            }
        }

    }

}
