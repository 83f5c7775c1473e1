/*
 * Draws a user's honor rank around an avatar as an arc of sign views, a nebula circle and a
 * remaining-experience label, and animates the change between successive models. UpdateView keeps
 * the previous HonorLevelModel and builds its root objects under the given transform on first use.
 * It compares experience to decide whether to return early or shine the existing signs, then lays
 * out signs in a DOTween callback that reuses cached views per type. When the arc is wider than
 * allowed, a looping rotation sways it. Tween ids (this, each view, the star root) let each call
 * kill the animations the previous call started.
 */
using System.Collections.Generic;
using System.Linq;
using Cheers;
using Components.UI;
using DG.Tweening;
using UnityEngine;


namespace Components.HonorLevel
{
    public class AvatarHonorLevelView : MonoBehaviour
    {
        /// <summary>
        /// Layout order of sign types along the arc; the running index in UpdateView walks types in
        /// this order, so all signs of one type sit together.
        /// </summary>
        private static readonly LevelSignType[] Sorter =
        {
            LevelSignType.Diamond,
            LevelSignType.Crown,
            LevelSignType.Star
        };

        [Header("根节点参数")]
        [SerializeField] public Vector3 effectRootPosition;
        [SerializeField] public Vector3 effectRootRotation;

        [Header("星云效果")]
        [SerializeField] private GameObject circlePrefab;
        [SerializeField] private FlagView textExpRemainPrefab;

        [Header("等级符号")]
        [ArrayLabel(typeof(LevelSignType))]
        [SerializeField] private LevelSignView[] levelSignPrefab;
        [Header("符号中心位角度")]
        [SerializeField] private float levelSignCenterAngle = 90;
        [Header("各符号间距角度")]
        [SerializeField] private float levelSignAngle = 30;
        [Header("最边的符号需要旋转到的角度")]
        [SerializeField] private float levelSignAngleRange = 60;
        [Header("符号半径")]
        [SerializeField] private float levelSignRadius;
        [Header("旋转时的速度，单位：度每秒")]
        [SerializeField] private float levelSignMoveSpeed = 18;

        [SerializeField] private float signShineSeconds = 1.3f;
        [SerializeField] private float signShineStrongSeconds = 4;
        [SerializeField] private float oldSignMoveSeconds = 0.5f;
        [SerializeField] private AudioClip signShineAudio;
        [SerializeField] private AudioClip signShineStrongAudio;
        [SerializeField] private AudioClip signAppearAudio;

        /// <summary>
        /// Cached sign views per type, reused across calls so existing signs can glide to new slots
        /// instead of being recreated.
        /// </summary>
        private readonly Dictionary<LevelSignType, ListView<LevelSignView>> _levelSigns =
            new Dictionary<LevelSignType, ListView<LevelSignView>>();

        private Transform _effectRoot;
        private Transform _starRoot;

        private GameObject _circle;
        private FlagView _textExpRemain;

        /// <summary>
        /// Model from the previous call, used for the experience change and for how many signs of
        /// each type already existed.
        /// </summary>
        private HonorLevelModel _currentLevel;

        [Header("测试")]
        [SerializeField] private long testExp = 1;
        [SerializeField] private long testLevel = 0;

        /// <summary>
        /// 仅传入的心level与旧的level不同时才会进行新的刷新
        /// </summary>
        /// <param name="root">angryStarView节点</param>
        public void UpdateView(HonorLevelModel level, Transform root)
        {
            var lastLevel = _currentLevel;
            _currentLevel = level;

            // 初始化根节点
            var isNewInit = false;
            // True on the first call, or after the root was destroyed, since a destroyed Unity
            // object compares equal to null.
            if (_effectRoot == null)
            {
                var rootGo = new GameObject("HonorLevelRoot@AvatarHonorLevelView");
                _effectRoot = rootGo.transform;
                _effectRoot.SetParent(root, false);
                _effectRoot.localPosition = effectRootPosition;
                _effectRoot.localRotation = Quaternion.Euler(effectRootRotation);

                rootGo = new GameObject("starsRoot");
                _starRoot = rootGo.transform;
                _starRoot.SetParent(_effectRoot, false);

                isNewInit = true;
                // Cached views lived under any old root, so they are dropped and recreated under
                // the new star root.
                _levelSigns.Clear();
            }

            // 判断荣誉值变化
            bool isUpgrade = false;
            long expChange = 0;
            // 获取升段
            if (lastLevel != null && lastLevel.Username == level.Username)
            {
                expChange = level.Exp - lastLevel.Exp;

                // Same user and no change, so running tweens and layout are kept; a freshly built
                // root still gets drawn.
                if (expChange == 0 && !isNewInit)
                {
                    return;
                }

                isUpgrade = expChange > 0;
            }

            // 初始化显示的效果，0荣誉时隐藏
            if (_circle == null)
            {
                _circle = Instantiate(circlePrefab, _effectRoot);
            }
            _circle.SetActive(level.Exp > 0);

            // Kills the earlier call's sequence so its pending placement callback cannot run
            // against stale data.
            DOTween.Kill(this);
            var sequence = DOTween.Sequence().SetId(this);
            if (isUpgrade)
            {
                var anySignGet = false;
                // A gain of 7 uses the normal trigger, audio and signShineSeconds (1.3 s); a gain
                // of 12 uses the strong ones and signShineStrongSeconds (4 s).
                var isStrongGet = expChange >= Ten;
                foreach (var signView in _levelSigns.Values.SelectMany(l => l.list))
                {
                    if (signView.gameObject.activeSelf)
                    {
                        signView.PlayGetAnim(isStrongGet);
                        anySignGet = true;
                    }
                }

                // The wait is appended only when a sign actually shone, so new signs appear after
                // the shine ends.
                if (anySignGet)
                {
                    App.audioPlayer.PlayOneShot(isStrongGet ? signShineStrongAudio : signShineAudio, Components.Audio.AudioSourceType.AudioAssistant);
                    sequence.AppendInterval(isStrongGet ? signShineStrongSeconds : signShineSeconds);
                }

                if (_textExpRemain == null)
                {
                    _textExpRemain = Instantiate(textExpRemainPrefab, _effectRoot);
                }

                // For example ExpToUpgrade 500 and Exp 420 shows 80 remaining; zero or less shows
                // the top-rank message.
                var expRemain = level.ExpToUpgrade - level.Exp;
                var str = expRemain > 0 ? $"还需 {expRemain} 荣誉升级" : "您的荣誉真高！";
                _textExpRemain.Show(false);
                _textExpRemain.Show(true).Show(str, false);
            }

            var signs = level.LevelSigns;
            var signSum = signs.Sum();

            // Centers the arc: with 3 signs offset is −1, so indexes 0, 1, 2 sit −1, 0, +1 steps
            // from levelSignCenterAngle.
            const float offsetConst = -1f / 2;
            float offset = (signSum - 1) * offsetConst;
            sequence.AppendCallback(() =>
            {
                var index = 0;
                var hit = false;
                foreach (var signType in Sorter)
                {
                    if (!_levelSigns.TryGetValue(signType, out var list))
                    {
                        list = new ListView<LevelSignView>();
                        _levelSigns.Add(signType, list);
                    }

                    var signIndex = (int) signType;
                    var signCount = signs[signIndex];
                    var oldCount = lastLevel?.LevelSigns[signIndex] ?? 0;

                    list.Update((view, i) =>
                    {
                        // 计算目标位置
                        var angle = ((index + offset) * levelSignAngle + levelSignCenterAngle) * Mathf.Deg2Rad;
                        var target = new Vector3(Mathf.Sin(angle), 0, -Mathf.Cos(angle)) * levelSignRadius;
                        DOTween.Kill(view);
                        // Views below this type's old count glide over oldSignMoveSeconds to their
                        // new slot; the rest snap into place and play the appear animation.
                        if (i < oldCount)
                        {
                            view.transform.DOLocalMove(target, oldSignMoveSeconds).SetId(view);
                        }
                        else
                        {
                            view.transform.localPosition = target;
                            view.PlayAppearAnim();
                            // 仅播放有新增等级符号的动画
                            hit = true;
                        }

                        // The index keeps counting across types so all signs share one evenly
                        // spaced arc.
                        index++;
                    }, (int) signCount, () =>
                    {
                        var view = Instantiate(levelSignPrefab[signIndex], _starRoot);
                        return view;
                    });
                }

                if (hit)
                {
                    App.audioPlayer.PlayOneShot(signAppearAudio, Components.Audio.AudioSourceType.AudioAssistant);
                }
            });

            // The previous sway is stopped and the rotation reset before deciding whether a new
            // sway is needed.
            DOTween.Kill(_starRoot);
            _starRoot.localRotation = Quaternion.identity;

            // How far the outermost sign lies past levelSignAngleRange from the center. With
            // defaults, 3 signs give 30 − 60 = −30 and no sway, while 7 signs give 90 − 60 = 30.
            var rotateEdge = -offset * levelSignAngle - levelSignAngleRange;
            if (rotateEdge <= 0)
            {
                return;
            }

            // At 30° and 18°/s each leg to or from ±30° takes about 1.67 s and the full swing
            // twice that; SetLoops(-1) repeats until killed by id.
            var rotateTime = rotateEdge / levelSignMoveSpeed;
            DOTween.Sequence()
                .SetId(_starRoot)
                .Append(_starRoot.DOLocalRotate(new Vector3(0, rotateEdge, 0), rotateTime)
                    .SetEase(Ease.Linear))
                .Append(_starRoot.DOLocalRotate(new Vector3(0, -rotateEdge, 0), 2 * rotateTime)
                    .SetEase(Ease.Linear))
                .Append(_starRoot.DOLocalRotate(new Vector3(0, 0, 0), rotateTime)
                    .SetEase(Ease.Linear))
                .SetLoops(-1);
        }

        /// <summary>
        /// Yields each sign type once per sign of that type in Diamond, Crown, Star order, indexing
        /// counts by enum value as UpdateView does.
        /// </summary>
        public static IEnumerable<LevelSignType> GetSignIndexes(long[] levelSigns)
        {
            var seq = new[]
            {
                LevelSignType.Diamond,
                LevelSignType.Crown,
                LevelSignType.Star
            };
            foreach (var type in seq)
            {
                for (var i = 0; i < levelSigns[(int) type]; i++)
                {
                    yield return type;
                }
            }
        }

        private const int Ten = 10;

        [ClickMe]
        public void Test()
        {
            var info = new Nornerio.Bamboo.Prop.Data.UserPropInfo {
                honorExperience = testExp,
                honorLevel = testLevel
            };
            UpdateView(info.GetHonorLevelModel(), transform);
        }
    }
}
