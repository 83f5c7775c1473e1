/*
 * Positions each seat's 3D avatar either at its table seat or at a wait spot in the scene, and
 * plays spawn and despawn effects when an avatar appears, moves or is cleared. Seat spots come
 * from seatSpotCfg, matched by table angle, or from the seatSpots array when that config is empty.
 * The methods share two pieces of state: _waitingAvatars records which avatar holds each wait
 * spot, and _avatarLocations records where each seat was last placed. RequestWaitSpotIndex only
 * picks a wait spot; PlaceAvatar is what claims it and frees the old one.
 */
using Common.GameModel.View;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Random = UnityEngine.Random;
using Common;
using Cheers;

namespace Components.Avatar
{
    public class AvatarPlacer : MonoBehaviour
    {
        #region Config

        [Tooltip("3D形象缩放比例")]
        [SerializeField]
        private float scaleInScene = 1f;
        [Tooltip("默认摄影机尺寸")]
        [SerializeField]
        private float defaultCameraSize = 0.8f;
        [Serializable]
        public struct SeatSpotConfig
        {
            public int angle;
            public Transform trans;
        }
        [Header("场景相关设置设置")]
        [SerializeField]
        private SeatSpotConfig[] seatSpotCfg;
        [Tooltip("桌子旁的座位位置")]
        [SerializeField]
        private Transform[] seatSpots;
        [SerializeField]
        private bool useWaitSpots;
        [Tooltip("场景内的等待位置，如果没有或不足会用座位位置代替")]
        [SerializeField]
        private Transform[] waitSpots;

        [Header("进场特效")]
        [SerializeField]
        private ParticleSystem spawnFxPrefab;
        [SerializeField]
        private ParticleSystem despawnFxPrefab;
        
        #endregion

        private RoomPlayerAvatar avatars
        {
            get
            {
                return RoomPlayerAvatar.GetInstance(false);
            }
        }
        /// <summary>
        /// Created on first use with one entry per wait spot; a null entry means that spot is free.
        /// </summary>
        private AvatarPlayer[] _waitingAvatars;
        private AvatarPlayer GetAvatar(GameBase.TSeatType seat)
        {
            return avatars.Avatars[(int)seat];
        }
        /// <summary>
        /// Returns the index of the wait spot this avatar already holds, or -1 when wait spots are
        /// off, nothing has been recorded yet, or the avatar holds none.
        /// </summary>
        private int GetUsedWaitSpotIndex(AvatarPlayer avatar)
        {
            if (!useWaitSpots)
            {
                return -1;
            }
            if (avatar == null || _waitingAvatars == null || _waitingAvatars.Length == 0)
            {
                return -1;
            }
            return Array.IndexOf(_waitingAvatars, avatar);
        }
        /// <summary>
        /// Reuses the avatar's current wait spot if it has one, otherwise picks a random free one.
        /// It returns -1 when wait spots are off or all taken, and GetWaitingSpot then falls back
        /// to the seat spot.
        /// </summary>
        private int RequestWaitSpotIndex(GameBase.TSeatType seat)
        {
            if (!useWaitSpots || waitSpots == null || waitSpots.Length == 0)
            {
                return -1;
            }
            if (_waitingAvatars == null)
            {
                _waitingAvatars = new AvatarPlayer[waitSpots.Length];
            }
            var avatar = GetAvatar(seat);
            var idx = GetUsedWaitSpotIndex(avatar);
            if (idx >= 0)
            {
                return idx;
            }
            var emptyIndices = new System.Collections.Generic.List<int>();
            _waitingAvatars.ForEach((ows, i) =>
            {
                if (ows == null)
                {
                    emptyIndices.Add(i);
                }
            });
            if (emptyIndices.Count == 0)
            {
                return -1;
            }
            // Random.Range with int arguments excludes the upper bound. For example, with free
            // slots [1, 3] it draws 0 or 1 and so returns 1 or 3.
            return emptyIndices.ElementAt(Random.Range(0, emptyIndices.Count));
        }
        private Transform GetWaitingSpot(GameBase.TSeatType seat)
        {
            var trans = GetSeatSpotTrans(seat);
            var idx = RequestWaitSpotIndex(seat);
            if (idx >= 0)
            {
                trans = waitSpots[idx];
            }
            return trans;
        }

        private Transform GetSeatSpotTrans(GameBase.TSeatType seat)
        {
            if (seatSpotCfg.Length > 0)
            {
                // The seat is converted to an angle index. If no entry has that angle, Array.Find
                // returns a default struct whose trans is null, and that null is logged and
                // returned.
                var angle = TableUtils.ViewSeatToAngleIdx((int)seat);
                Transform trans = Array.Find(seatSpotCfg, t => t.angle == angle).trans;
                if (trans == null)
                {
                    DebugWrapper.LogError($"错误：AvatarPlacer#seatSpotCfg中找不到角度为{angle}的配置");
                }
                return trans;
            }
            
            // A seat outside the seatSpots array has no spot, so null is returned.
            if ((int)seat < 0 || (int)seat >= seatSpots.Length)
            {
                return null;
            }
            return seatSpots[(int)seat];
        }

        /// <summary>
        /// Maps a seat number to the spot where its avatar was last placed. Only PlaceAvatar writes
        /// entries, and nothing in this class removes them.
        /// </summary>
        private Dictionary<int, Transform> _avatarLocations = new Dictionary<int, Transform>();
        private AvatarPlayer PlaceAvatar(GameBase.TSeatType seat, Transform spot)
        {
            var avatar = GetAvatar(seat);

            // The old wait spot is freed only when the avatar moves to a different spot; the new
            // spot is then claimed if it is a wait spot.
            if (useWaitSpots)
            {
                var idx = GetUsedWaitSpotIndex(avatar);
                if (idx >= 0 && spot != waitSpots[idx])
                {
                    _waitingAvatars[idx] = null;
                }
                idx = Array.IndexOf(waitSpots, spot);
                if (idx >= 0)
                {
                    _waitingAvatars[idx] = avatar;
                }
            }

            // The avatar's parent transform is moved and scaled, not the avatar itself.
            var t = avatar.transform.parent;
            t.SetPositionAndRotation(spot.position, spot.rotation);
            t.localScale = Vector3.one * scaleInScene;

            // The seat's render camera size scales with the model: a default size of 0.8 and a
            // scale of 1.5 give 1.2.
            avatars.CameraRenders[(int)seat].orthographicSize = defaultCameraSize * scaleInScene;
            
            _avatarLocations[(int)seat] = spot;

            return avatar;
        }

        public void BlinkTo(GameBase.TSeatType seat, Transform dest)
        {
            Transform trans;
            // blinkIn is true for a seat that was never placed or was placed elsewhere. The
            // despawn effect plays only when there was a previous spot, and placing the avatar
            // again at the same spot plays no effect.
            var blinkIn = !_avatarLocations.TryGetValue((int)seat, out trans)
                || trans != dest;
            if (blinkIn && trans != null)
            {
                PlayDespawnFx(GetAvatar(seat));
            }

            var avatar = PlaceAvatar(seat, dest);

            if (blinkIn)
            {
                PlaySpawnFx(avatar);
            }
        }

        /// <summary>
        /// 把Avatar對應的3D形像放置到Table的座位上
        /// 
        /// 適合於Avatar座位信息更新的情況
        /// </summary>
        public void BlinkByTable(GameBase.TSeatType seat)
        {
            var dest = GetSeatSpotTrans(seat);
            if (dest == null)
            {
                return;
            }
            BlinkTo(seat, dest);
        }
        [ClickMe]
        public void BlinkAllByTable()
        {
            // With angle config, the loop covers one seat per player panel; otherwise it covers
            // every avatar. In both cases, seats without a spot are skipped inside BlinkByTable.
            if (seatSpotCfg.Length > 0)
            {
                for (int seat = 0; seat < PlayerViewHub.Instance.panels.Length; ++seat)
                {
                    BlinkByTable((GameBase.TSeatType)seat);
                }
                return;
            }
            
            if (seatSpots == null)
            {
                return;
            }
            for (int seat = 0; seat < avatars.Avatars.Count; ++seat)
            {
                BlinkByTable((GameBase.TSeatType)seat);
            }
        }
        
        public void PlaySpawnFx(AvatarPlayer avatar)
        {
            if (avatar == null)
            {
                return;
            }
            avatar.PlayAvatarFx(spawnFxPrefab, true);
        }
        public void PlayDespawnFx(AvatarPlayer avatar)
        {
            if (avatar == null)
            {
                return;
            }
            avatar.PlayAvatarFx(despawnFxPrefab, false);
        }

        /// <summary>
        /// On the first update for a seat with no recorded spot, the avatar is placed at a wait
        /// spot (or its seat spot if no wait spot is free) with effects. Later updates only replay
        /// the spawn effect where the avatar already stands. In both cases the avatar is then set
        /// to the sit-down stance.
        /// </summary>
        public void OnAvatarUpdated(GameBase.TSeatType seat, AvatarPlayer avatar)
        {
            Transform trans;
            if (!_avatarLocations.TryGetValue((int)seat, out trans) || trans == null)
            {
                BlinkTo(seat, GetWaitingSpot(seat));
            }
            else
            {
                PlaySpawnFx(avatar);
            }
            avatar.anim.Play(AvatarAnimMix.Make(null, AvatarStance.SitDown, null, null, null, null), true);
        }
        /// <summary>
        /// Only the despawn effect plays; the seat's recorded spot and wait slot are kept, so a
        /// later update reuses them.
        /// </summary>
        public void OnAvatarCleared(GameBase.TSeatType seat, AvatarPlayer avatar)
        {
            PlayDespawnFx(avatar);
        }
    }
}
