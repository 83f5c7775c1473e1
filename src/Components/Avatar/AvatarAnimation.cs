/*
 * Plays an avatar's animations by queuing mixes of gesture, stance and emotion and running them
 * one after another on a pose animator and an emotion animator. Public Play calls create a
 * PlaySequence. The private Play wraps each mix in a PlayCoroutine and adds it to _unplayedQ, and
 * a single master coroutine works through that queue in order, applying each mix's delay and
 * firing start, complete and kill callbacks. For each channel, a mix starts a coroutine that picks
 * a clip from config and writes it into an AnimatorOverrideController. That coroutine then sets
 * the animator's integer parameter and Change trigger and waits for the state to enter and then
 * exit. Playback does nothing until OnAvatarSpawned supplies a valid player, and animation events
 * from the avatar go to the mix at the head of the queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Cheers;
using Nornerio.PlanetX.IK;
using UniRx;

// ReSharper disable once CheckNamespace

namespace Components.Avatar
{
    // ReSharper disable once InconsistentNaming
    [PrettyLog.Provider("Avatar", "animation", "green", "magenta")]
    public class AvatarAnimation : MonoBehaviour
    {
        /// <summary>
        /// Gestures play on layer 1 of the pose animator; layer 0 is used both for stances on the
        /// pose animator and for emotions on the emotion animator.
        /// </summary>
        private const int GESTURE_LAYER = 1;
        private const int STANCE_LAYER = 0;

        /// <summary>
        /// Name of the child that BindAnimators searches when no avatar Animator was found.
        /// </summary>
        private const string CHARACTER_GO_NAME = "character";

        /// <summary>
        /// Mixes waiting to play. The head is the one playing, because the master coroutine
        /// dequeues an entry only after it has finished, so OnEvent and StopPlayingSequence can
        /// still reach it.
        /// </summary>
        private Queue<PlayCoroutine> _unplayedQ = new Queue<PlayCoroutine>();
        /// <summary>
        /// Sequences created by public Play calls. They get one sequence-level OnStart when the
        /// master coroutine begins, and OnComplete plus OnKill when the queue drains, or only
        /// OnKill when stopped.
        /// </summary>
        private List<PlaySequence> _playingSeqs = new List<PlaySequence>();

        /// <summary>
        /// When null, BindAnimControllers strips both animators of their controllers and
        /// PlayInitialAnimations plays nothing.
        /// </summary>
        public AvatarAnimationConfig config;

        // 有些角色可能不需要Animation Controller
        // 比如Pet
        [Attributes.AllowNone]
        [SerializeField]
        private Animator _poseAnim; // Stance(站坐)和Gesture(动作)
        /// <summary>
        /// Always rebound to this GameObject's Animator, which is added if absent.
        /// </summary>
        [SerializeField]
        private Animator _emotionAnim; // Emotion(表情)

        // Stance和Gesture的强制退出条件
        [SerializeField]
        private AvatarGesture _forceExitGestures;
        [SerializeField]
        private AvatarStance _forceExitStances;
        [SerializeField]
        private AvatarEmotion _forceExitEmotions;

        /// <summary>
        /// Taken from the avatar, or added to it. StartIK and StopIK do nothing while it is
        /// missing.
        /// </summary>
        private AvatarIK _avatarIK;

        /// <summary>
        /// Set by OnAvatarSpawned and cleared by OnCharacterChanged; any Play request returns early
        /// unless it is non-null and valid.
        /// </summary>
        private AvatarPlayer _player;
        
        /// <summary>
        /// Rebuilt only when the config's base controller differs from the one it wraps, so
        /// override tables survive respawns with the same config.
        /// </summary>
        private AnimatorOverrideController _aocPose;
        private AnimatorOverrideController _aocEmotion;

        /// <summary>
        /// Gesture and stance overrides both write into _aocPose, while emotion overrides write
        /// into _aocEmotion.
        /// </summary>
        private AvatarAnimOverrides<AvatarGesture> _overrideGestures;
        private AvatarAnimOverrides<AvatarStance> _overrideStances;
        private AvatarAnimOverrides<AvatarEmotion> _overrideEmotions;

        // 同时播放的动画
        private Coroutine _gestureCoroutine;
        /// <summary>
        /// One running coroutine per channel. PlayClip stops the previous one before storing the
        /// new handle, so a newer request on a channel replaces the older one.
        /// </summary>
        private Coroutine _stanceCoroutine;
        private Coroutine _emotionCoroutine;

        // 执行Play请求过程中的状态值
        private class PlayRequest<T> where T : struct
        {
            public T flag;
            public string key;

            public Animator animator;
            public int layer;
            /// <summary>
            /// Clip length in seconds, set by PlayClipCo, or 0 when there is no animator, overrides
            /// or clip. PlayCo reads it right after PlayClip returns to size its wait.
            /// </summary>
            public float time;
            public bool keepState;

            public AvatarAnimOverrides<T> overrides;
            /// <summary>
            /// Hook that runs after the main clip override and before ApplyTo; only stances set it.
            /// </summary>
            public System.Action<PlayRequest<T>> extraOverrideFunc;
            public Clip clip;
            /// <summary>
            /// Controller that receives the override table in PlayClipCo.
            /// </summary>
            public AnimatorOverrideController overrideController;

            public PlayRequest(T flag, string key)
            {
                this.flag = flag;
                this.key = key;
            }
        }

        // 包装一次播放请求的协程
        private class PlayCoroutine : IEnumerator
        {
            /// <summary>
            /// The PlayCo enumerator. The wrapper carries the mix and sequence, so queued entries
            /// can be skipped, killed or sent events without running them.
            /// </summary>
            private IEnumerator coroutine;

            internal AvatarAnimMix mix { get; private set; }

            internal PlaySequence sequence { get; private set; }

            internal PlayCoroutine(IEnumerator coroutine, AvatarAnimMix mix, PlaySequence seq)
            {
                this.mix = mix;
                this.coroutine = coroutine;
                this.sequence = seq;
            }

            public object Current
            {
                get { return this.coroutine.Current; }
            }

            /// <summary>
            /// Forwarding Current and MoveNext lets the master coroutine yield this wrapper, so
            /// Unity steps the inner PlayCo until it ends.
            /// </summary>
            public bool MoveNext()
            {
                return this.coroutine.MoveNext();
            }

            public void Reset()
            {
                this.coroutine.Reset();
            }
        }

        // 播放序列，可以串联下一个动画并注册回调
        public class PlaySequence
        {
            /// <summary>
            /// Created lazily by Prepare on the first registration; InvokeCallback does nothing
            /// while it is still null.
            /// </summary>
            private AnimCallbacks _callbacks;
            private AvatarAnimation _anim;

            public AvatarAnimMix playingMix { get; private set; }

            public PlaySequence(AvatarAnimation anim, AvatarAnimMix playingMix)
            {
                _anim = anim;
                this.playingMix = playingMix;
            }

            /// <summary>
            /// Calls Play without stopping, so nextMix queues behind everything already queued and
            /// gets a new sequence of its own.
            /// </summary>
            public PlaySequence Next(AvatarAnimMix nextMix)
            {
                return _anim.Play(nextMix, false);
            }

            /// <summary>
            /// Stops every queued mix and sequence of the owning AvatarAnimation, not only this
            /// one.
            /// </summary>
            public void Kill()
            {
                _anim.StopPlayingSequence();
            }

            /// <summary>
            /// Null when no master coroutine is running, for example after the queue drained or
            /// after Kill.
            /// </summary>
            public Coroutine WaitForCompletion()
            {
                return _anim._seqMasterCoroutine;
            }

            /// <summary>
            /// Sequence-level OnStart fires only after the master coroutine's first one-frame wait,
            /// so registering it right after Play still takes effect. Null callbacks are ignored.
            /// </summary>
            public PlaySequence OnStart(System.Action callback)
            {
                if (callback != null)
                {
                    AnimCallbacks.Prepare(ref _callbacks).SetCallback(AnimCallbacks.Phase.OnStart, callback);
                }

                return this;
            }

            public PlaySequence OnComplete(System.Action callback)
            {
                if (callback != null)
                {
                    AnimCallbacks.Prepare(ref _callbacks).SetCallback(AnimCallbacks.Phase.OnComplete, callback);
                }

                return this;
            }

            public PlaySequence OnKill(System.Action callback)
            {
                if (callback != null)
                {
                    AnimCallbacks.Prepare(ref _callbacks).SetCallback(AnimCallbacks.Phase.OnKill, callback);
                }

                return this;
            }

            internal void InvokeCallback(AnimCallbacks.Phase phase)
            {
                if (_callbacks != null)
                {
                    _callbacks.Invoke(phase);
                }
            }
        }

        // 播放序列主协程
        private Coroutine _seqMasterCoroutine;

        /// <summary>
        /// Random.Range with int bounds excludes the maximum, so the index lies in [0, Length) and
        /// any declared value can come out.
        /// </summary>
        private static T PickRandomEnum<T>() where T : struct
        {
            var values = System.Enum.GetValues(typeof(T));
            return (T) values.GetValue(UnityEngine.Random.Range(0, values.Length));
        }

        /// <summary>
        /// Set whenever an override controller is rebuilt, and consumed once by
        /// PlayInitialAnimations.
        /// </summary>
        private bool _playInitAnim;
        /// <summary>
        /// Lets Start skip initialisation when OnAvatarSpawned already ran. A controller rebuild
        /// resets it until InitAnimators finishes.
        /// </summary>
        private bool _isInited;

        /// <summary>
        /// Stance group used to filter gesture clips. It is Empty before any stance clip has been
        /// played.
        /// </summary>
        private AvatarStanceGroup _curStance;
        /// <summary>
        /// Key of the last stance clip, used as the gesture key when a gesture request has none.
        /// </summary>
        private string _lastKey;

        /// <summary>
        /// Without an avatar, only the serialized or "character" child pose Animator and this
        /// object's Animator are bound.
        /// </summary>
        private void Start()
        {
            if (_isInited)
            {
                return;
            }

            this.InitAnimators(null, true);
        }

        #region Initialize

        /// <summary>
        /// Clearing _player makes the next OnAvatarSpawned count as an avatar change, and it blocks
        /// new playback in the meantime.
        /// </summary>
        public void OnCharacterChanged()
        {
            _player = null;
            _curStance = AvatarStanceGroup.Empty;
            _lastKey = null;
        }

        public void OnAvatarSpawned(AvatarPlayer player)
        {
            // True when there was no player, the player object differs, or its avatar object
            // differs. Only then are controllers reassigned and events subscribed.
            var isAvatarChanged = _player == null || player != _player || _player.avatar != player.avatar;
            _player = player;
            this.LoadConfig(player.character);
            this.InitAnimators(player.avatar, isAvatarChanged);
        }

        private void InitAnimators(
            GameObject avatar,
            bool isAvatarChanged)
        {
            // Animators are bound before controllers so the controllers have targets, and
            // controllers are bound before the initial play so clip lookups use the new overrides.
            this.BindAnimators(avatar);
            this.BindAnimControllers(isAvatarChanged);
            this.PlayInitialAnimations();

            if (avatar != null && isAvatarChanged)
            {
                // Subscribing only on avatar change avoids duplicate subscriptions. AddTo disposes
                // the subscription when the avatar is destroyed.
                AvatarAnimationEventReceiver
                    .GetEventsFrom(avatar)
                    .Subscribe(this.OnEvent)
                    .AddTo(avatar);
            }

            _isInited = true;
        }

        private void BindAnimators(GameObject avatar)
        {
            // With no avatar, a previously bound or serialized _poseAnim is kept.
            if (avatar != null)
            {
                _poseAnim = avatar.GetComponent<Animator>();
                _avatarIK = avatar.GetComponent<AvatarIK>();
                if (_avatarIK == null)
                {
                    _avatarIK = avatar.AddComponent<AvatarIK>();
                }
            }

            // 如果_poseAnim还是null，就试图找角色下的'character'对象
            if (_poseAnim == null)
            {
                var chr = transform.Find(CHARACTER_GO_NAME);
                if (chr != null)
                {
                    _poseAnim = chr.GetComponent<Animator>();
                    if (_poseAnim == null)
                    {
                        _poseAnim = chr.gameObject.AddComponent<Animator>();
                    }
                }
            }

            // After this block _emotionAnim is never null, unlike _poseAnim.
            _emotionAnim = GetComponent<Animator>();
            if (_emotionAnim == null)
            {
                _emotionAnim = gameObject.AddComponent<Animator>();
            }
        }

        private void BindAnimControllers(bool isAvatarChanged)
        {
            if (this.config == null)
            {
                _aocPose = _aocEmotion = null;
                _overrideGestures = null;
                _overrideStances = null;
                _overrideEmotions = null;

                if (_poseAnim != null)
                {
                    _poseAnim.runtimeAnimatorController = null;
                }

                if (_emotionAnim != null)
                {
                    _emotionAnim.runtimeAnimatorController = null;
                }
                
                return;
            }

            if (_poseAnim != null)
            {
                // With an unchanged config, the existing controller and its override tables are
                // reused.
                if (_aocPose == null || _aocPose.runtimeAnimatorController != this.config.poseAnimController)
                {
                    _aocPose = new AnimatorOverrideController(this.config.poseAnimController);
                    _overrideGestures = new AvatarAnimOverrides<AvatarGesture>(_aocPose, this.config.gestures);
                    _overrideStances = new AvatarAnimOverrides<AvatarStance>(_aocPose, this.config.stances);
                    _playInitAnim = true;
                    _isInited = false;
                }

                if (isAvatarChanged)
                {
                    _poseAnim.runtimeAnimatorController = _aocPose;
                }
            }

            if (_emotionAnim != null)
            {
                if (_aocEmotion == null ||
                    _aocEmotion.runtimeAnimatorController != this.config.emotionAnimController)
                {
                    _aocEmotion = new AnimatorOverrideController(this.config.emotionAnimController);
                    _overrideEmotions = new AvatarAnimOverrides<AvatarEmotion>(_aocEmotion, this.config.emotions);
                    _playInitAnim = true;
                    _isInited = false;
                }

                if (isAvatarChanged)
                {
                    _emotionAnim.runtimeAnimatorController = _aocEmotion;
                }

                // Rebind runs on every call, resetting the emotion animator even when nothing
                // changed.
                _emotionAnim.Rebind();
            }
        }

        /// <summary>
        /// Plays the config's initial gesture, stance and emotion once per controller rebuild; the
        /// Play default stops any running sequence first.
        /// </summary>
        private void PlayInitialAnimations()
        {
            if (this.config == null)
            {
                return;
            }

            if (!_playInitAnim)
            {
                return;
            }

            _playInitAnim = false;
            this.Play(
                AvatarAnimMix.Make(
                    gesture: config.initialGesture,
                    stance: config.initialStance,
                    emotion: config.initialEmotion));
        }

        #endregion

        #region 与配置数据有关

        public void LoadConfig(AvatarCharacter chr)
        {
            this.config = AvatarRuntimeManager.Load(chr).anims;
        }

        #endregion

        #region 播放动画

        /// <summary>
        /// Returns a sequence even when the private Play bailed out because the player was invalid
        /// or the mix was null. That sequence is still tracked, and its callbacks fire when a
        /// master coroutine next runs or on StopPlayingSequence.
        /// </summary>
        public PlaySequence Play(
            AvatarAnimMix mix,
            bool stopPlayingSequence = true)
        {
            if (stopPlayingSequence)
            {
                this.StopPlayingSequence();
            }

            var sequence = new PlaySequence(this, mix);

            this.Play(mix, ref sequence);

            if (sequence != null)
            {
                _playingSeqs.Add(sequence);
            }

            return sequence;
        }

        /// <summary>
        /// Single-channel shortcut: only the gesture is set in the mix, so stance and emotion keep
        /// playing untouched.
        /// </summary>
        public PlaySequence PlayGesture(
            AvatarGesture gesture,
            string key = null,
            bool stopPlayingSequence = true)
        {
            return this.Play(
                AvatarAnimMix.Make(
                    gesture: gesture,
                    gestureKey: key),
                stopPlayingSequence);
        }

        public PlaySequence PlayStance(
            AvatarStance stance,
            string key = null,
            bool stopPlayingSequence = true)
        {
            return this.Play(
                AvatarAnimMix.Make(
                    stance: stance,
                    stanceKey: key),
                stopPlayingSequence);
        }

        public PlaySequence PlayEmotion(
            AvatarEmotion emotion,
            string key = null,
            bool stopPlayingSequence = true)
        {
            return this.Play(
                AvatarAnimMix.Make(
                    emotion: emotion,
                    emotionKey: key),
                stopPlayingSequence);
        }

        /// <summary>
        /// Every queued mix, including the one now playing, gets its skip events and then OnKill.
        /// Sequences get OnKill without OnComplete. Only the master coroutine is stopped, so
        /// channel coroutines started by PlayClip keep running.
        /// </summary>
        public void StopPlayingSequence()
        {
            _unplayedQ
                .ForEach(p =>
                {
                    p.mix.InvokeEventsSkip();
                    p.mix.InvokeCallback(AnimCallbacks.Phase.OnKill);
                });
            _unplayedQ.Clear();

            _playingSeqs
                .Where(seq => seq != null)
                .ForEach(seq => seq.InvokeCallback(AnimCallbacks.Phase.OnKill));
            _playingSeqs.Clear();

            KillCoroutine(ref _seqMasterCoroutine);
        }

        /// <summary>
        /// False freezes both animators in place, and true resumes them.
        /// </summary>
        public void ToggleAnimation(bool playAnims)
        {
            _poseAnim.enabled = playAnims;
            _emotionAnim.enabled = playAnims;
        }

        public void StartIK(AvatarIKGoal source, Transform target, IKAction action)
        {
            if (_avatarIK)
            {
                _avatarIK.StartIK(source, target, action);
            }
        }

        public void StopIK()
        {
            if (_avatarIK)
            {
                _avatarIK.Stop();
            }
        }

        #endregion

        #region 内部实现

        /// <summary>
        /// Builds a request only for each channel the mix sets; unset channels keep whatever they
        /// are playing. Requests made in the same frame all join the queue before the master
        /// coroutine first reads it.
        /// </summary>
        private void Play(AvatarAnimMix mix, ref PlaySequence sequence)
        {
            if (_player == null || !_player.isValid)
            {
                return;
            }

            if (sequence == null)
            {
                Debug.LogError("参数sequence不应该为空，请检查代码");
                return;
            }

            if (mix == null)
            {
                return;
            }

            var gestureReq = mix.gesture != null
                ? new PlayRequest<AvatarGesture>(mix.gesture.Value, mix.gestureKey)
                : null;
            var stanceReq = mix.stance != null
                ? new PlayRequest<AvatarStance>(mix.stance.Value, mix.stanceKey)
                : null;
            var emotionReq = mix.emotion != null
                ? new PlayRequest<AvatarEmotion>(mix.emotion.Value, mix.emotionKey)
                : null;
            var playCoroutine = PlayCo(gestureReq, stanceReq, emotionReq, mix, sequence);
            _unplayedQ.Enqueue(new PlayCoroutine(playCoroutine, mix, sequence));

            // Only one master coroutine runs at a time; later calls just append to the queue it is
            // draining.
            if (_seqMasterCoroutine == null)
            {
                _seqMasterCoroutine = this.StartCoroutine(this.SequenceMasterCo());
            }
        }

        private IEnumerator SequenceMasterCo()
        {
            // 先让_unplayedQ有时间把数据Enqueue完成
            yield return null;

            _playingSeqs
                .Where(seq => seq != null)
                .ForEach(seq => seq.InvokeCallback(AnimCallbacks.Phase.OnStart));

            // The loop also stops when the player becomes invalid, and in that case the remaining
            // entries stay queued.
            while (_unplayedQ.Count > 0 && _player != null && _player.isValid)
            {
                var play = _unplayedQ.Peek();
                if (play == null)
                {
                    continue;
                }

                // The mix's delay passes before its OnStart, not after.
                if (play.mix.delayTime > 0)
                {
                    yield return new WaitForSeconds(play.mix.delayTime);
                }

                play.mix.InvokeCallback(AnimCallbacks.Phase.OnStart);
                // Waits until PlayCo finishes, which takes as long as the longest channel clip of
                // this mix.
                yield return play;
                _unplayedQ.Dequeue();

                // After a mix ends, its skip events, OnComplete and OnKill fire in that order.
                play.mix.InvokeEventsSkip();
                play.mix.InvokeCallback(AnimCallbacks.Phase.OnComplete);
                play.mix.InvokeCallback(AnimCallbacks.Phase.OnKill);
            }

            // Every tracked sequence, including those added by Next while draining, gets
            // OnComplete and then OnKill.
            _playingSeqs
                .Where(seq => seq != null)
                .ForEach(seq =>
                {
                    seq.InvokeCallback(AnimCallbacks.Phase.OnComplete);
                    seq.InvokeCallback(AnimCallbacks.Phase.OnKill);
                });
            _playingSeqs.Clear();

            // Cleared so the next Play starts a fresh master coroutine.
            _seqMasterCoroutine = null;
        }

        /// <summary>
        /// Starts all requested channels together and waits for the longest one. For example, a 1.2
        /// s stance and a 2.5 s gesture with no emotion wait 2.5 s. With no requests,
        /// DefaultIfEmpty makes the wait 0.
        /// </summary>
        private IEnumerator PlayCo(
            PlayRequest<AvatarGesture> gestureReq,
            PlayRequest<AvatarStance> stanceReq,
            PlayRequest<AvatarEmotion> emotionReq,
            AvatarAnimMix mix,
            PlaySequence sequence)
        {
            var maxTimes = new List<float>();

            if (stanceReq != null)
            {
                if (_poseAnim != null)
                {
                    // Speed changes the whole pose animator, so a mix's speed also affects its
                    // gesture; it is reset to 1 at the end.
                    _poseAnim.speed = mix.speed;
                }
                // The stance is started before the gesture so its extra override can update
                // _curStance and _lastKey ahead of the gesture clip lookup.
                this.PlayClip(stanceReq, PlayStanceCo, ref _stanceCoroutine);
                maxTimes.Add(stanceReq.time);
            }

            if (gestureReq != null)
            {
                this.PlayClip(gestureReq, PlayGestureCo, ref _gestureCoroutine);
                maxTimes.Add(gestureReq.time);
            }

            if (emotionReq != null)
            {
                this.PlayClip(emotionReq, PlayEmotionCo, ref _emotionCoroutine);
                maxTimes.Add(emotionReq.time);
            }
            else if (gestureReq?.clip?.EmotionSequence is var emotions &&
                     emotions != null &&
                     emotions.Length > 0)
            {
                var waitTime = gestureReq.time / emotions.Length;
                Observable
                  .Timer(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(waitTime))
                  .Take(emotions.Length)
                  .Subscribe(_ =>
                  {
                      // Reassigning the captured emotionReq lets the reset after the wait act on
                      // the last emotion started.
                      emotionReq = new PlayRequest<AvatarEmotion>(emotions[_], null);
                      this.PlayClip(emotionReq, PlayEmotionCo, ref _emotionCoroutine);
                  })
                  .AddTo(this);
            }

            // The largest clip time among the started channels.
            var maxTime = maxTimes.DefaultIfEmpty().Max();
            yield return new WaitForSeconds(maxTime);

            if (emotionReq != null)
            {
                // Emotion设置为0，等价于Idle
                emotionReq.animator.SetInteger(GetFlagName(typeof(AvatarEmotion)), 0);
            }

            // 如果PlayStance的时候速度修改过，恢复速度
            if (_poseAnim != null)
            {
                _poseAnim.speed = 1.0f;
            }
        }

        private void PlayClip<T>(
            PlayRequest<T> req, 
            System.Func<PlayRequest<T>, IEnumerator> coroutineFunc, 
            ref Coroutine playingCoroutine) where T : struct
        {
            this.KillCoroutine(ref playingCoroutine);
            playingCoroutine = this.StartCoroutine(coroutineFunc(req));
        }

        /// <summary>
        /// Resolves the clip and pushes the override table, then drives the animator by parameter
        /// and trigger. For example, an AvatarGesture flag sets the integer "Gesture" and fires
        /// "ChangeGesture". The coroutine then waits for the matching state to start and to finish.
        /// </summary>
        private IEnumerator PlayClipCo<T>(PlayRequest<T> req) where T : struct
        {
            req.time = 0;
            if (req.animator == null ||
                req.overrides == null)
            {
                yield break;
            }

            req.clip = this.OverrideClip(req.flag, req.key, req.overrides);
            req.extraOverrideFunc?.Invoke(req);
            req.overrides.ApplyTo(req.overrideController);

            req.time = req.clip == null ? 0 : req.clip.timeLength;

            if (req.time <= 0)
            {
                yield break;
            }

            var flagName = GetFlagName(typeof(T));
            // Convert.ToInt32 on an enum yields its underlying number, which is the value the
            // animator parameter expects.
            var flagValue = Convert.ToInt32(req.flag);
            req.animator.SetInteger(flagName, flagValue);
            req.animator.SetTrigger("Change" + flagName);
            // The first loop ends once no transition is running and the state named after the enum
            // value is current.
            while (!this.IsStateEntered(req.flag as System.Enum, req.animator, req.layer))
            {
                yield return null;
            }

            while (!this.IsStateExited(req.flag as System.Enum, req.animator, req.layer))
            {
                yield return null;
            }
        }

        /// <summary>
        /// Drops "Avatar" from the type name, so AvatarStance gives "Stance", the same parameter
        /// that PlayStanceExtraOverride reads.
        /// </summary>
        private string GetFlagName(System.Type flagType)
        {
            return flagType.Name.Replace("Avatar", string.Empty);
        }

        // 将站姿对应到ANIM-STANCE-GROUP上
        private AvatarStanceGroup StanceToGroup(AvatarStance stance)
        {
            // Only SitDown maps to Sitting; every other stance, including StandUp and Jump, counts
            // as Standing.
            switch (stance)
            {
                case AvatarStance.SitDown:
                {
                    return AvatarStanceGroup.Sitting;
                }
                default:
                {
                    return AvatarStanceGroup.Standing;
                }
            }
        }

        /// <summary>
        /// Fills in the gesture channel's animator, layer and overrides, then clears its handle
        /// once the clip has finished.
        /// </summary>
        private IEnumerator PlayGestureCo(PlayRequest<AvatarGesture> req)
        {
            req.animator = _poseAnim;
            req.layer = GESTURE_LAYER;
            req.keepState = false;
            req.overrides = _overrideGestures;
            req.overrideController = _aocPose;

            yield return this.PlayClipCo(req);

            _gestureCoroutine = null;
        }

        /// <summary>
        /// Same as the gesture channel but on layer 0, with the stance extra override hooked in.
        /// </summary>
        private IEnumerator PlayStanceCo(PlayRequest<AvatarStance> req)
        {
            req.animator = _poseAnim;
            req.layer = STANCE_LAYER;
            req.keepState = true;
            req.overrides = _overrideStances;
            req.overrideController = _aocPose;
            req.extraOverrideFunc = this.PlayStanceExtraOverride;

            yield return this.PlayClipCo(req);

            _stanceCoroutine = null;
        }

        /// <summary>
        /// The Stance parameter read here still holds the previous stance, because this hook runs
        /// before PlayClipCo sets the new value.
        /// </summary>
        private void PlayStanceExtraOverride(PlayRequest<AvatarStance> req)
        {
            // 获取动画状态机当前Stance
            var curStance = (AvatarStance) _poseAnim.GetInteger("Stance");

            // 如果当前Stance是坐着而请求站立，改为播放Stand Up
            if (curStance == AvatarStance.SitDown && req.flag == AvatarStance.Standing)
            {
                req.flag = AvatarStance.StandUp;
                this.OverrideClip(req.flag, req.key, _overrideStances);
            }

            // When the stance group changes or no stance has been set, the idle gesture is
            // re-picked for the new group using the stance clip's key. For example, going from
            // Standing to SitDown moves _curStance to Sitting, so idle switches to a sitting clip.
            var prevStanceGroup = _curStance;
            if (req.clip != null)
            {
                _curStance = this.StanceToGroup(req.flag);
                _lastKey = req.clip.key;
            }

            if (prevStanceGroup == AvatarStanceGroup.Empty ||
                StanceToGroup(curStance) != _curStance)
            {
                this.OverrideClip(AvatarGesture.Idle, _lastKey, _overrideGestures);
                _overrideGestures.ApplyTo(_aocPose);
            }
        }

        /// <summary>
        /// Emotions use their own animator and controller, on layer 0.
        /// </summary>
        private IEnumerator PlayEmotionCo(PlayRequest<AvatarEmotion> req)
        {
            req.animator = _emotionAnim;
            req.layer = STANCE_LAYER;
            req.keepState = false;
            req.overrides = _overrideEmotions;
            req.overrideController = _aocEmotion;

            yield return this.PlayClipCo(req);

            _emotionCoroutine = null;
        }

        /// <summary>
        /// Gestures are filtered by the current stance group and fall back to _lastKey when no key
        /// is given; stances and emotions use the Empty group and the given key. Convert.ChangeType
        /// turns the generic flag into the concrete enum. Returns null without a config or for any
        /// other type.
        /// </summary>
        private Clip FindClip<T>(T flag, string key) where T : struct
        {
            if (config == null)
            {
                return null;
            }

            if (flag is AvatarGesture)
            {
                return this.config.gestures.RandomClip((AvatarGesture) Convert.ChangeType(flag, typeof(AvatarGesture)), _curStance, string.IsNullOrEmpty(key) ? _lastKey : key);
            }

            if (flag is AvatarStance)
            {
                return this.config.stances.RandomClip((AvatarStance) Convert.ChangeType(flag, typeof(AvatarStance)), AvatarStanceGroup.Empty, key);
            }

            if (flag is AvatarEmotion)
            {
                return this.config.emotions.RandomClip((AvatarEmotion) Convert.ChangeType(flag, typeof(AvatarEmotion)), AvatarStanceGroup.Empty, key);
            }

            return null;
        }

        /// <summary>
        /// A missing clip is only logged, and the previous override for that flag stays in place.
        /// </summary>
        private Clip OverrideClip<T>(T flag, string key, AvatarAnimOverrides<T> overrides) where T : struct
        {
            var clip = this.FindClip(flag, key);
            if (clip != null)
            {
                overrides.Set(flag, clip);
            }
            else
            {
                DebugWrapper.LogErrorFormat("#AvatarAnim#Clip is Null: Type: {0}, Key: {1}", flag, key);
            }

            return clip;
        }

        /// <summary>
        /// A null animator counts as entered, and as exited below, so the waits in PlayClipCo end
        /// at once.
        /// </summary>
        private bool IsStateEntered(System.Enum state, Animator animator, int layer)
        {
            if (animator == null)
            {
                return true;
            }

            var stateInfo = animator.GetCurrentAnimatorStateInfo(layer);

            // 如果动画状态正在转换，说明此刻播放的动作还不是我们所需要的，需要等待转换结束再进行计算
            if (animator.IsInTransition(layer))
            {
                return false;
            }

            return stateInfo.IsName(state.ToString());
        }

        private bool IsStateExited(System.Enum state, Animator animator, int layer)
        {
            if (animator == null)
            {
                return true;
            }

            var stateInfo = animator.GetCurrentAnimatorStateInfo(layer);

            // 此处不能用 IsInTransition 判断，
            // 因为很难保证在结束动作开始的时候marker已经置false了
            return !stateInfo.IsName(state.ToString()) || stateInfo.normalizedTime >= 1.0f;
        }

        /// <summary>
        /// Blends over a fixed 0.5 seconds into the state named after the flag.
        /// </summary>
        private void CrossFadeToClip(Animator animator, System.Enum flag, int layer)
        {
            animator.CrossFadeInFixedTime(flag.ToString(), 0.5f, layer);
        }

        /// <summary>
        /// Nulls the reference so the channel fields show whether a coroutine is still running.
        /// </summary>
        private void KillCoroutine(ref Coroutine co)
        {
            if (co != null)
            {
                StopCoroutine(co);
                co = null;
            }
        }

        #endregion

        #region 调试代码块

        /// <summary>
        /// Debug entry points. Each one goes through PlayStance or PlayGesture with the default of
        /// stopping the current sequence.
        /// </summary>
        [ClickMe]
        public void SitDown()
        {
            this.PlayStance(AvatarStance.SitDown);
        }

        [ClickMe]
        public void StandUp()
        {
            this.PlayStance(AvatarStance.StandUp);
        }

        [ClickMe]
        public void Jump()
        {
            this.PlayStance(AvatarStance.Jump);
        }

        /// <summary>
        /// The emotion animator stays disabled while isPlaying is true.
        /// </summary>
        public void SetIsPlayTrashTalk(bool isPlaying)
        {
            _emotionAnim.enabled = !isPlaying;
        }

        [ClickMe]
        public static AvatarGesture RandomGesture()
        {
            return PickRandomEnum<AvatarGesture>();
        }

        [ClickMe]
        public static AvatarEmotion RandomEmotion()
        {
            return PickRandomEnum<AvatarEmotion>();
        }

        [ClickMe]
        private void TestIdle()
        {
            this.PlayGesture(AvatarGesture.Idle);
        }

        [ClickMe]
        private void TestVic()
        {
            this.PlayGesture(AvatarGesture.Victory);
        }

        [ClickMe]
        private void TestRandomGesture()
        {
            this.PlayGesture(RandomGesture());
        }

        /// <summary>
        /// Play with layer -1 and normalized time 1 jumps straight to the end of SitDown. Setting
        /// the parameter as well keeps the state machine and PlayStanceExtraOverride consistent, so
        /// a later Standing request turns into StandUp.
        /// </summary>
        [ClickMe]
        public void GotoSitDownQuickly()
        {
            if (_poseAnim == null)
            {
                return;
            }

            // 让 PoseAnim 直接Play SitDown这个动画
            _poseAnim.Play(AvatarStance.SitDown.ToString(), -1, 1);
            // 设置 Stance 的参数为 SitDown
            _poseAnim.SetInteger("Stance", (int) AvatarStance.SitDown);
        }

        /// <summary>
        /// Jumps to the end of Standing and sets the parameter to match, as GotoSitDownQuickly does
        /// for sitting.
        /// </summary>
        [ClickMe]
        public void GotoStandingQuickly()
        {
            if (_poseAnim == null)
            {
                return;
            }

            // 让 PoseAnim 直接Play Standing
            _poseAnim.Play(AvatarStance.Standing.ToString(), -1, 1);
            // 设置 Stance 的参数为 Standing
            _poseAnim.SetInteger("Stance", (int) AvatarStance.Standing);
        }
        
        /// <summary>
        /// StopPlayingSequence runs first so kill callbacks fire before StopAllCoroutines also ends
        /// the per-channel coroutines.
        /// </summary>
        public void StopPlayAnimations()
        {
            this.StopPlayingSequence();
            // 停止所有协程
            this.StopAllCoroutines();
        }

        /// <summary>
        /// Events go to the mix at the head of the queue, and events arriving while the queue is
        /// empty are dropped.
        /// </summary>
        private void OnEvent(string @event)
        {
            if (_unplayedQ.Count == 0)
            {
                return;
            }

            _unplayedQ.Peek().mix.InvokeEvent(@event);
        }

        #endregion
    }
}
