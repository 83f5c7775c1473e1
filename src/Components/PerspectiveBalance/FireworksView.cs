/*
 * Turns on a win effect at once and a second effect after delayFXTime, playing a victory sound
 * when the audio manager exists; Clear turns both off.
 */
using Components.Cam;
using Cheers;
using Common;
using GameAnalyticsSDK.Setup;
using UnityEngine;
using GameBase.EngineImport;

namespace Components.PerspectiveBalance
{
    public class FireworksView : MonoBehaviour
    {
        public GameObject normalWinFX;

        public GameObject normalWinDelayFX;

        public float delayFXTime = 0.8f;

        [ClickMe]
        public void show()
        {
            normalWinFX.SetActive(true);
            StartCoroutine(PureCoroutine.Delay(()=>
            {
                normalWinDelayFX.SetActive(true);
            },delayFXTime));
            
            if (AudioSourceMgr.instance() != null)
            {
                AudioSourceMgr.instance().playBattleEpicWin();
            }

        }
    
        [ClickMe]
        public void Clear()
        {
            // Stopping coroutines cancels a pending delayed activation, so the second effect
            // cannot reappear after clearing.
            StopAllCoroutines();
            normalWinFX.SetActive(false);
            normalWinDelayFX.SetActive(false);
        }
        
    }
}
