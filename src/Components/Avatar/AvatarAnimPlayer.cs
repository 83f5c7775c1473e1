/*
 * Plays a fixed set of avatar animations that arrive as queued game messages, with each message
 * naming one PreBuildAnim value. Awake builds a table from enum value to player method, and
 * UpdateModel looks up the message's value and runs the matching method.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Components.Avatar
{
    public class AvatarAnimPlayer : ModelingViewInTime<AvatarAnimPlayer.Model>
    {
        public enum PreBuildAnim : int
        {
            WaitingToStart = 0,
            WinBalance1,
            WinBalance2,
            LoseBalance2
        }

        [GameBase.EventQueueMessage("", "game", Channel = "game.avatar")]
        public class Model
        {
            public PreBuildAnim anim;
            public Func<bool> runningDelegate;
        }

        [SerializeField] // Key defined in AvatarBuiltInAnim
        private string waitingKey;

        /// <summary>
        /// Filled in Awake, so UpdateModel relies on Awake having run first. Only WaitingToStart
        /// has an entry; the other enum values find nothing and do nothing.
        /// </summary>
        private Dictionary<PreBuildAnim, Func<Model, float>> _bindPlayer;

        private void Awake()
        {
            _bindPlayer = new Dictionary<PreBuildAnim, Func<Model, float>>
            {
                { PreBuildAnim.WaitingToStart, PlayWaitingAnim }
            };
        }

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            Func<Model, float> work = null;
            // When no handler is bound, timeTaken is left as the caller passed it.
            if (_bindPlayer.TryGetValue(model.anim, out work))
            {
                timeTaken = work(model);
            }
        }

        /// <summary>
        /// Starts the waiting gesture loop on the seat P0 avatar and returns 0 as the time taken.
        /// If either scene singleton is missing, nothing starts but it still returns 0.
        /// </summary>
        private float PlayWaitingAnim(Model m)
        {
            var builtIn = AvatarBuiltInAnim.Current;
            var roomAvatars = Common.RoomPlayerAvatar.GetInstance(false);
            if (builtIn != null && roomAvatars != null)
            {
                // runningDelegate goes to GestureLoop together with the waitingKey from the
                // inspector.
                StartCoroutine(builtIn.GestureLoop(roomAvatars[GameBase.TSeatType.P0], AvatarGesture.Waiting, waitingKey, m.runningDelegate));
            }
            return 0;
        }
    }

}
