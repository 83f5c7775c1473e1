/*
 * Intro drama that makes the placer run BlinkAllByTable, then calls afterPlay at once without
 * waiting for it. It reports the serialized playTime as its duration.
 */
using System;
using Common;
using Components.Avatar;
using UnityEngine;

namespace Components.Cinematics
{
    public class GameIntroRoomDrama : GameIntroDrama
    {
        [SerializeField] private AvatarPlacer placer;
        [SerializeField] private float playTime;
        private Transform[] _occupiedWaitingSpots;
        RoomPlayerAvatar avatars
        {
            get { return RoomPlayerAvatar.GetInstance(); }
        }

        public override float Play(System.Action afterPlay)
        {
            // 上下窜座
            placer.BlinkAllByTable();
            // DoTween的动画可以不用等到场景效果结束
            afterPlay?.Invoke();
            // The duration is the inspector value, not something measured from the blink
            // animation.
            return playTime;
        }
    }
}
