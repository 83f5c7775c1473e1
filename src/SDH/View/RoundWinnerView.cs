/*
 * Plays the round-winner particle effect at the winning seat's area. The seat is mapped to a slot,
 * the effect is moved there with an offset, and every particle system is restarted. A coroutine
 * hides the effect once the longest system has finished. A new winner cancels the previous hide
 * coroutine. The view reports a fixed wait, not the particle length.
 */
using DG.Tweening;
using Framework.Coroutines.TweenAnimations;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Test;
using GameBase;
using PokerGames.SDH.Room.View;
using Components.Attributes;

namespace SDH.View
{
    using Components;
    using Nornerio.Framework.Coroutines;

    using UI;
    using Nornerio.Framework.Coroutines.TweenAnimations;


    public class RoundWinnerView : ModelingViewInTime<RoundWinnerView.Model>
    {
        [Serializable]
        [UnityEngine.Scripting.Preserve]
        [EventQueueMessage("game.sdh.view", "game")]
        public class Model
        {
            public TSeatType winnerSeat;
        }

        [SerializeField]
        Transform _fx;          //赢方特效

        //特效的出发点，按座位索引排列
        [SerializeField]
        Transform[] _outAreas;

        [SerializeField]
        float _waitTime;  //界面等待时间
        [SerializeField]
        Vector3 _offset;  //出发点坐标偏移值

        [TestModel]
        public Model testAtSouth = new Model { winnerSeat = TSeatType.kTSeatSouth };
        [TestModel]
        public Model testAtEast = new Model { winnerSeat = TSeatType.kTSeatEast };
        [TestModel]
        public Model testAtNorth = new Model { winnerSeat = TSeatType.kTSeatNorth };
        [TestModel]
        public Model testAtWest = new Model { winnerSeat = TSeatType.kTSeatWest };


        [SerializeField]
        [AllowNone]
        AngleIndexMapper indexMapper;

        private Coroutine _waitCoroutine;


        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            var index = indexMapper?[(int)model.winnerSeat] ?? (int)model.winnerSeat;
            // An unmapped or out-of-range seat skips the effect without changing timeTaken.
            if (index < 0 || index >= _outAreas.Length)
            {
                return;
            }


            // Stops the previous hide, so it cannot switch off the effect just restarted for this
            // winner.
            if (_waitCoroutine != null)
            {
                StopCoroutine(_waitCoroutine);
            }

            var area = _outAreas[index];    //赢方所在区域
            _fx.position = area.position + _offset;   //赋出发点


            _fx.gameObject.SetActive(true);
            var systems = _fx.GetComponentsInChildren<ParticleSystem>();

            // The longest duration plus start lifetime sets when to hide. For example, systems
            // with 1.0+0.5 and 0.8+1.2 give 2.0 seconds.
            float duration = systems.Max(p => p.duration + p.startLifetime);
            foreach (var p in systems)
            {
                // Stopping before playing restarts systems still running from an earlier round.
                p.Stop();
                p.Play();
            }

            _waitCoroutine = StartCoroutine(CoroutineAnimCreator.DelayAction(duration,
                () => {
                    _fx.gameObject.SetActive(false);
                }));

            // The caller's wait is the configured _waitTime, whatever the particle duration
            // computed above.
            timeTaken = _waitTime;
        }
    }

}
