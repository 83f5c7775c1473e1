/*
 * Avatar animation support: category parsing helpers, pools of clips indexed by gesture, stance or
 * emotion flags, and a scene component that scripts mahjong win actions and idle loops. A pool
 * turns a flag into an index, chooses the plain or grouped clip array, filters by stance and then
 * by key, and returns a random match. AvatarBuiltInAnim builds AvatarAnimMix requests, hands them
 * to an avatar's anim player, and runs as coroutines that wait on a kill signal or on timed pauses
 * while a caller's predicate stays true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Components.Cam;
using Mahjong;
using UnityEngine;
using UnityEngine.Events;
using ViewComponents.Runtime.Script.Ext;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

// ReSharper disable once CheckNamespace
namespace Components.Avatar
{
    public static class AvatarUtils
    {
        // 判断名称为某某配饰。
        private static readonly Dictionary<AvatarCategory, string[]> CategoryPrefixMap = new() {
            { AvatarCategory.Skin, new[] { "skin" } },
            { AvatarCategory.Hair, new[] { "hair" } },
            { AvatarCategory.Eyes, new[] { "eye" } },
            { AvatarCategory.Eyelashes, new[] { "eyelash" } },
            { AvatarCategory.Cloth, new[] { "cloth", "yifu" } },
            { AvatarCategory.Pants, new[] { "legs" } }
        };


        /// <summary>
        /// Only four categories have ids here, so ids such as "eyelash" or "legs" parse to Unknown.
        /// </summary>
        private static readonly Dictionary<string, AvatarCategory> CategoryIdMap = new() {
            { "skin", AvatarCategory.Skin },
            { "hair", AvatarCategory.Hair },
            { "eye", AvatarCategory.Eyes },
            { "cloth", AvatarCategory.Cloth },
        };


        // 部件类型数量。
        public const int CategoryCount = 6;


        // 外观部位枚举
        public static IEnumerable<AvatarCategory> ForeachCategory {
            get {
                // Casts the loop index, yielding the enum values 0 to 5 only.
                for (var i = 0; i < CategoryCount; i++)
                {
                    yield return (AvatarCategory)i;
                }
            }
        }


        public static AvatarCategory ParseCategoryByPrefix(string name)
        {
            // Returns the category of the first map entry whose prefix plus underscore starts the
            // name, e.g. "yifu_red" gives Cloth while plain "yifu" gives Unknown; matching is
            // case-sensitive.
            foreach (var (pair, pre) in from pair in CategoryPrefixMap
                                        let pre = pair.Value.FirstOrDefault(v => name.StartsWith(v + "_"))
                                        where pre != null
                                        select (pair, pre))
            {
                return pair.Key;
            }
            return AvatarCategory.Unknown;
        }


        public static AvatarCharacter ParseCharacterById(string characterId)
        {
            try
            {
                // Parses the enum name ignoring case; any exception is logged and mapped to
                // Unknown.
                return (AvatarCharacter)Enum.Parse(typeof(AvatarCharacter), characterId, true);
            }
            catch
            {
                PrettyLog.Error("Parse character failed: invalid character id {0}", characterId);
                return AvatarCharacter.Unknown;
            }
        }


        public static AvatarCategory ParseCategoryById(string categoryId)
        {
            return CategoryIdMap.TryGetValue(categoryId, out var part) ? part : AvatarCategory.Unknown;
        }


        public static string GetCategoryId(AvatarCategory category)
        {
            // Reverse lookup over the id map; categories without an id fall back to their enum
            // name, e.g. Pants gives "Pants", which ParseCategoryById does not map back.
            foreach (var kv in CategoryIdMap)
            {
                if (kv.Value == category)
                    return kv.Key;
            }

            return category.ToString();
        }


        public static void FreeGo(GameObject go, bool forceImmediate)
        {
            if (go == null)
                return;

            // Destroy is deferred and used only while playing; in edit mode or when forced the
            // object is removed at once.
            if (Application.isPlaying && !forceImmediate)
            {
                Object.Destroy(go);
            }
            else
            {
                Object.DestroyImmediate(go);
            }
        }
    }


    [Serializable]
    public class AvatarPlayerEvent : UnityEvent<AvatarPlayer, GameObject, AvatarCharacter>
    {
    }

    public abstract class AvatarAnimPool
    {
        public interface IClipCollection
        {
            Clip this[int index] { get; }

            int Length { get; }

            IEnumerable<Clip> FindByStance(AvatarStanceGroup stance);
        }

        public class ClipCollectionBase<T> : IClipCollection where T : Clip
        {
            // 所有片段，唯一的数据结构
            [SerializeField] private T[] _clips;

            public int Length => _clips.Length;

            public Clip this[int index] => _clips[index];

            /// <summary>
            /// With a stance given, keeps clips that have no stance limit or exactly that limit;
            /// with Empty, limits are ignored and every clip is returned.
            /// </summary>
            public IEnumerable<Clip> FindByStance(AvatarStanceGroup stance)
            {
                // 搜索的指定站姿
                if (stance != AvatarStanceGroup.Empty)
                {
                    return _clips.Where(c => c.stanceLimit == AvatarStanceGroup.Empty ||
                                             c.stanceLimit == stance)
                        .Cast<Clip>();
                }

                // 无指定站姿，返回所有片段
                return _clips;
            }
        }

        [Serializable]
        public class ClipCollection : ClipCollectionBase<Clip>
        {
        }

        [Serializable]
        public class ClipGroupCollection : ClipCollectionBase<ClipGroup>
        {
        }

        // 标志类型
        protected Type flagType { get; private set; }

        // 标志类型名称
        public string flagTypeName;


        // 片段集合列表, 单片段集合以应对姿势
        public ClipCollection[] flaggedClips;

        // 混合片段集合列表
        public ClipGroupCollection[] flaggedClipGroups;


        // [Editor Only]动画片段集合标题
        public string title;


        // 是否支持绑定表情序列
        public bool BindEmotionSequence;

        protected AvatarAnimPool(Type t, string title)
        {
            flagType = t;
            flagTypeName = t.AssemblyQualifiedName;
            this.title = title;
        }


        protected bool __isValidFlagType()
        {
            // Flags must be an enum, int, short or byte, because FlagToIndex converts them to an
            // int index.
            return flagType.IsEnum ||
                   flagType == typeof(int) ||
                   flagType == typeof(short) ||
                   flagType == typeof(byte);
        }
    }

    [Serializable]
    public abstract class AvatarAnimPool<T> : AvatarAnimPool where T : struct
    {
        protected AvatarAnimPool(string title) : base(typeof(T), title)
        {
        }

        protected int FlagToIndex(T flag)
        {
            // Any other flag type yields -1, which GetClipsByFlag treats as no collection.
            return !__isValidFlagType() ? -1 : Convert.ToInt32(flag);
        }


        protected IClipCollection GetClipsByFlag(T flag)
        {
            if (flaggedClips == null || flaggedClips.Length == 0)
                return null;

            // 从flag中获取下标
            var index = FlagToIndex(flag);
            if (index < 0) return null;

            // 获取支持传入flag的动画片段集合
            // 考虑到动画标志枚举很多，
            // 使用两个数组，
            // 其一为正常类型的动画片段集合，
            // 其一为组合类型的动画片段集合
            IClipCollection[] clips = flaggedClips;
            // Values from 1001 up select the group array: flag 1001 maps to flaggedClipGroups[0]
            // and 1003 to [2], while 0 to 1000 index flaggedClips directly.
            if (index >= 1001)
            {
                // 指向到下一个数组，枚举的值有1000起始
                index -= 1001;
                clips = flaggedClipGroups;
            }

            // 下标越界
            if (index >= clips.Length)
            {
                // An index past the chosen array is logged with the flag and adjusted index, and
                // null is returned instead of throwing.
                Debug.LogErrorFormat("Invalid avatar anim flag: {0}({1})", flag, index);
                return null;
            }

            // 获取支持当前标志类型的数组元素
            return clips[index];
        }


        /// <summary>
        /// Picks randomly among clips allowed for the stance, narrowed to a given key ignoring
        /// case, or to keyless clips when key is null or empty. If that narrowing finds nothing it
        /// falls back to any stance match, e.g. key "right" with only "left" and keyless clips
        /// returns one of those.
        /// </summary>
        public Clip RandomClip(T flag, AvatarStanceGroup stance, string key)
        {
            // 解析片段集合
            var clips = GetClipsByFlag(flag);
            if (clips == null || clips.Length == 0)
                return null;


            // 解析动画片段类型
            var clipsByStance = clips.FindByStance(stance);
            // FindByStance can return a lazy query, so it is counted once here and enumerated
            // again by ElementAt below.
            var clipsByStanceCount = clipsByStance.Count();
            if (clipsByStanceCount == 0)
                return null;

            var clipsByStanceAndKey = clipsByStance;
            var isempty = string.IsNullOrEmpty(key);
            clipsByStanceAndKey = clipsByStance.Where(c =>
                isempty ? string.IsNullOrEmpty(c.key) : c.key.Equals(key, StringComparison.OrdinalIgnoreCase));

            var keyCount = clipsByStanceAndKey.Count();
            return keyCount == 0
                // 没找到指定key，随机返回不区分key的
                ? clipsByStance.ElementAt(Random.Range(0, clipsByStanceCount))

                // 找到指定key，返回指定key节点
                : clipsByStanceAndKey.ElementAt(Random.Range(0, keyCount));
        }
    }

    [Serializable]
    public class AvatarGestureAnimPool : AvatarAnimPool<AvatarGesture>
    {
        protected AvatarGestureAnimPool() : base("手势(上半身)动画池")
        {
            BindEmotionSequence = true;
        }
    }

    [Serializable]
    public class AvatarStanceAnimPool : AvatarAnimPool<AvatarStance>
    {
        protected AvatarStanceAnimPool() : base("姿势(下半身)动画池")
        {
        }
    }

    [Serializable]
    public class AvatarEmotionAnimPool : AvatarAnimPool<AvatarEmotion>
    {
        protected AvatarEmotionAnimPool() : base("表情动画池")
        {
        }
    }

    /// <summary>
    /// 玩家内置动画，用于管理特殊动作，游戏结算，一些特殊玩法等
    /// </summary>
    public class AvatarBuiltInAnim : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so the most recently awakened instance is the one Current returns.
        /// </summary>
        public static AvatarBuiltInAnim Current { get; private set; }
        [SerializeField] GameObject PaiMj_Effect_Prefab;
        private List<GameObject> m_cacheObjs = new();

        private void Awake()
        {
            Current = this;
        }

        public void Clear()
        {
            foreach (var go in m_cacheObjs)
            {
                Destroy(go);
            }
            m_cacheObjs.Clear();
        }

        // 胡牌时候歪头捡胡的牌
        [SerializeField] private Vector3 PaiMj_OffsetPos = new Vector3(0, 0, -0.28f);
        [SerializeField] private Vector3 PaiMj_OffsetRot = new Vector3(30, 9, 107);

        // 玩家胡牌捡牌动作
        public IEnumerator PaiMJ(WindDirection seat, AvatarPlayer winnerAvatar, Tile winTile, Action keyAction = null)
        {
            // With no valid winner the coroutine ends at once and the tile is untouched. Otherwise
            // the tile is hidden and tracked for Clear, the camera turns to the seat, and the win
            // gesture with key "mj_pia" plays; the coroutine resumes only when the kill callback
            // fires the signal.
            if (winnerAvatar != null && winnerAvatar.isValid)
            {

                m_cacheObjs.Add(winTile.gameObject);
                var tile = winTile.transform;
                tile.gameObject.SetActive(false);
                CameraManager.FindInstance.FreeLook(CameraPresetHelper.RoomAvatarSlope((int)seat), false);
                var finger = winnerAvatar.poi[AvatarPoi.Interest.IndexFingerTipR];
                void DoKeyResult()
                {
                    CameraManager.FindInstance.ResetLook();
                    // The tile jumps to the right index fingertip in x and z but keeps its own
                    // height, then reappears with the optional effect at that spot.
                    tile.position = new Vector3(finger.position.x, tile.position.y, finger.position.z);
                    tile.gameObject.SetActive(true);
                    if (PaiMj_Effect_Prefab)
                    {
                        var clone = Instantiate(PaiMj_Effect_Prefab);
                        clone.transform.position = tile.position;
                        clone.transform.localScale = PaiMj_Effect_Prefab.transform.localScale;
                    }

                    keyAction?.Invoke();
                }
                // Triggered from OnKill below, so the wait covers the whole animation, not just
                // the key event.
                var evt = new WaitForSignal();
                var build = AvatarAnimMix.Make(AvatarGesture.WinGame, null, null, "mj_pia");
                winnerAvatar.anim.Play(build
                    .AddEventCallback("MJ_Win_PiaPaiFinish", DoKeyResult, DoKeyResult)
                    .OnKill(_ =>
                    {
                        evt.Trigger();
                    }), true);
                yield return evt;
            }
        }


        // 推牌动作
        public IEnumerator TuiMJ(AvatarPlayer player, Action keyAction, bool isSelf, Action endAction = null)
        {
            void DoKeyResult()
            {
                keyAction?.Invoke();
            }
            var evt = new WaitForSignal();
            // Same pattern as PaiMJ with key "mj_tui": keyAction runs at the animation event, and
            // endAction runs on kill just before the waiting coroutine is released.
            var build = AvatarAnimMix.Make(AvatarGesture.WinGame, null, null, "mj_tui");
            player.anim.Play(build
                .AddEventCallback("MJ_Win_TuiPaiFinish", DoKeyResult, DoKeyResult)
                .OnKill(_ =>
                {
                    endAction?.Invoke();
                    evt.Trigger();
                }), true);

            var cam = CameraManager.FindInstance;
            // Only the local player's push moves the camera, and it is reset only after the
            // animation is killed.
            if (isSelf)
            {
                cam.FreeLook(new CameraPreset(CameraPresetType.RoomSafeMainCamera, 0), true);
            }

            yield return evt;

            if (isSelf)
            {
                cam.ResetLook();
            }
        }

        // 寻找指定时长参数
        [SerializeField] private Vector2 loopDuration = new Vector2(10, 20);

        // 播放指定时间内(loopDuration)的循环动作
        public IEnumerator GestureLoop(AvatarPlayer player, AvatarGesture gesture, string key,
            Func<bool> checkRunningDlg)
        {
            yield return GestureLoop(player, AvatarAnimMix.Make(gesture, null, null, key),
                loopDuration.x, loopDuration.y, checkRunningDlg);
        }


        // 循环播放动作直到二次(checkRunningDlg == true)确认。
        public IEnumerator GestureLoop(AvatarPlayer player, AvatarAnimMix mix,
            float minDuration, float maxDuration, Func<bool> checkRunningDlg)
        {
            if (checkRunningDlg == null) yield break;
            // The predicate is checked once per round, so stopping takes effect only after the
            // current clip and pause finish.
            while (checkRunningDlg.Invoke())
            {
                // Waits for the clip to complete, then pauses a random number of seconds between
                // min and max, both ends included for float Range.
                yield return player.anim.Play(mix, true).WaitForCompletion();
                yield return new WaitForSeconds(Random.Range(minDuration, maxDuration));
            }
        }

        [SerializeField] private Vector2 standIdleDuration = new Vector2(10, 20);


        // 播放站立空闲动画，直到二次(checkRunningDlg == true)确认。
        public IEnumerator StandIdle(AvatarPlayer player, Func<bool> checkRunningDlg)
        {
            if (checkRunningDlg == null) yield break;

            string dirKey = null;
            while (checkRunningDlg.Invoke())
            {
                var gesture = AvatarGesture.Waiting;
                // Integer range 0 to 99: 31 to 99 (69 values) choose a Waiting idle, 0 to 30 (31
                // values) choose gesture value 1 or 2.
                var rand = Random.Range(0, 100); // 动画选择几率的抽奖
                if (rand > 30)
                {
                    //手插口袋空闲和梳头抓挠空闲
                    gesture = AvatarGesture.Waiting;
                    // A side is rolled only when none is held, so consecutive Waiting rounds keep
                    // it, e.g. a first roll of 80 gives "right" and a later 40 still plays
                    // "right".
                    dirKey ??= rand > 65 ? "right" : "left";
                }
                else
                {
                    //双手放桌面空闲和挠肚子空闲
                    dirKey = null;

                    // Clearing dirKey lets the next Waiting round roll a new side; even rolls give
                    // gesture value 1, odd ones 2.
                    gesture = (AvatarGesture)(rand % 2 == 0 ? 1 : 2);
                }

                // A held side selects stance value 1001 instead of Standing, and the side goes
                // into both key arguments.
                var stance = !string.IsNullOrEmpty(dirKey) ? (AvatarStance)1001 : AvatarStance.Standing;
                player.anim.Play(AvatarAnimMix.Make(gesture, stance, null, dirKey, dirKey), true);

                // Unlike GestureLoop it does not wait for completion; each round lasts only a
                // random standIdleDuration interval.
                yield return new WaitForSeconds(Random.Range(standIdleDuration.x, standIdleDuration.y));
            }
        }
    }
}
