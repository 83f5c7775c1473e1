/*
 * Switches win effects on. A normal win activates one seat's effect, then its delayed partner
 * after delayFXTime, and plays the epic-win sound when an audio manager exists. A big win does the
 * same with the single big-win pair. Clear cancels pending delays and turns every effect off.
 */
using System.Collections.Generic;
using Cheers;
using UnityEngine;
using UnityEngine.Events;


namespace Components.WinBalance3D
{
    public class WinEffectView : MonoBehaviour
    {
        public List<GameObject> normalWinFXs;
        public List<GameObject> normalWinFXsDelays;
        public GameObject bigWinFX;
        public GameObject bigWinFXDelay;

        public float delayFXTime = 0.5f;

        public void PlayNormalWinFX(int seatType)
        {
            // seatType indexes both lists, so they must share length and seat order.
            normalWinFXs[seatType].SetActive(true);
            StartCoroutine(
                GameBase.EngineImport.PureCoroutine.Delay(() =>
                {
                    normalWinFXsDelays[seatType].SetActive(true);
                }, delayFXTime)
            );
            
            if (AudioSourceMgr.instance() != null)
            {
                AudioSourceMgr.instance().playBattleEpicWin();
            }
        }

        [ClickMe]
        public void PlayBigWinFX()
        {
            bigWinFX.SetActive(true);
            StartCoroutine(
                GameBase.EngineImport.PureCoroutine.Delay(() =>
                {
                    bigWinFXDelay.SetActive(true);
                }, delayFXTime)
            );
        }

        [ClickMe]
        public void Clear()
        {
            // Stopping coroutines first keeps a pending delay from reactivating an effect after it
            // is switched off.
            StopAllCoroutines();
            normalWinFXs.ForEach(x => { x.SetActive(false); });
            normalWinFXsDelays.ForEach(x => { x.SetActive(false); });
            bigWinFX.SetActive(false);
            bigWinFXDelay.SetActive(false);
        }
    }
}
