/*
 * Airplane effect. The number of fly-by rounds comes from the number of played cards, and a new
 * AirplaneFx is spawned every FlyByRoundInterval seconds.
 */
using System.Collections;
using GameBase;
using PDK;
using UnityEngine;

namespace PokerGames.PDK.Room.Scripts.ModelView.OutCardEffect.ActionPlayer
{
    public class PlaneEffectPlayer : DelayGameActionPlayer
    {
        [SerializeField]
        private AirplaneFx AirplaneFxPrefab;

        [SerializeField]
        private float FlyByRoundInterval;

        protected override void DelayPlay(OutCardEffectModel model)
        {
            int rounds = 1;
            if (model.cardNos != null)
            {
                // Integer division, then a floor of 1. For example, 10 cards give 10/5-1=1, 14
                // cards give 2-1=1, 15 cards give 2, 20 cards give 3, and fewer than 10 cards give
                // 0 or less, which is clamped to 1.
                rounds = Mathf.Max(1, model.cardNos.Length / 5 - 1);
            }
            playNewAirplane(model.viewSeat, rounds);
        }
        
        private float playNewAirplane(TSeatType st, int rounds = 1)
        {
            // Example: 3 rounds give 2 intervals plus the length of the animation for that seat.
            var duration = (rounds - 1) * FlyByRoundInterval + AirplaneFxPrefab.seatAnimations[(int)st].length;
            StartCoroutine(doPlayNewAirplane(st, rounds));
            return duration;
        }

        private IEnumerator doPlayNewAirplane(TSeatType st, int rounds)
        {
            // One WaitForSeconds object is reused for every round.
            var interval = new WaitForSeconds(FlyByRoundInterval);
            // Audio and vibration fire once per play, not once per round.
            audioEvent?.Invoke(st);
            PlayVibration();

            for (int i = 0; i < rounds; i++)
            {
                Instantiate(AirplaneFxPrefab).Play(st);
                yield return interval;
            }
        }
    }
}
