/*
 * Builds and resets DOTween sequences from lists of UIAnimationBase items and stores those lists
 * as strings. Subclasses own the lists and map each one to its string list through
 * GetSerializedPlaylistById. This class initializes the animations on first play or reset, and
 * builds a sequence in which each item either appends or joins. It also totals the sequence's
 * duration and exports or imports a playlist as text with a header and '|' separators. Unity's
 * serialization callbacks keep the live objects and the strings in step.
 */
#region

using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

#endregion

namespace Components.UIAnimation
{
    [ExecuteInEditMode]
    public abstract class UIAnimationPlaylistBase : MonoBehaviour, ISerializationCallbackReceiver
    {
        [SerializeField]
        protected bool _showDebugInfo;

        /// <summary>
        /// Set by the first Initialize; DeserializePlaylist calls InitializeAnimations directly
        /// instead.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Marks exported playlist text; DeserializePlaylist rejects data that does not start with
        /// it.
        /// </summary>
        private const string SerializedHeader = "[UI_Playlist]";

        #region Properties

        public RectTransform rectTransform
        {
            get
            {
                return (RectTransform) base.transform;
            }
        }

        #endregion

        #region Unity Methods

        private void Awake()
        {
        }

        #endregion

        #region Public Methods and Operators

        public abstract void Clear();

        public abstract void InitializeAnimations();

        #endregion

        #region Methods

        /// <summary>
        /// Runs InitializeAnimations once per component, on the first play or reset rather than in
        /// Awake.
        /// </summary>
        private void Initialize()
        {
            if (this._isInitialized == false)
            {
                this.InitializeAnimations();
                this._isInitialized = true;
            }
        }

        /// <summary>
        /// Null entries are skipped; each animation is initialized with this GameObject.
        /// </summary>
        protected void InitializeAnimationsInternal(List<UIAnimationBase> animations)
        {
            foreach (var animation in animations)
            {
                if (animation != null)
                {
                    animation.Initialize(this.gameObject, true);
                }
            }
        }

        /// <summary>
        /// A null or empty list returns a null tween with duration 0, and onStart is not called.
        /// Otherwise onStart is called while the sequence is being built, not when it starts
        /// playing.
        /// </summary>
        protected AnimResult PlayAnimationsInternal(List<UIAnimationBase> animations, bool resetOnComplete,
            string playlistName,
            UnityEvent onStart = null, UnityEvent onEnd = null)
        {
            this.Initialize();
            var result = new AnimResult(null, 0);
            // Only warns; the sequence is still built and returned.
            if (!this.gameObject.activeSelf || !this.gameObject.activeInHierarchy)
            {
                PrettyLog.Warn("UI Animation '{0}' is inactive therefore may not be played", this.name);
            }

            if (animations == null || animations.Count == 0)
            {
                return result;
            }

            var seq = DOTween.Sequence()
                .SetId(string.Format("{0}/{1}", this.GetInstanceID(), GetType().Name));

            if (this._showDebugInfo)
            {
                seq.AppendCallback(() => { PrettyLog.Log("Playlist @ {0} is started", playlistName); });
            }

            if (onStart != null)
            {
                onStart.Invoke();
            }


            // lastJoinedDuration holds the longest item in the current group; each append or
            // interval adds it to the total and starts a new group. Example: A (1s, join), B (2s,
            // join), then C (0.5s, append) gives a group maximum of 2, then C adds 0.5, for 2.5.
            // Disabled items add nothing.
            var lastJoinedDuration = 0f;
            var playedTypes = new List<System.Type>();
            foreach (var animation in animations)
            {
                if (animation.enabled)
                {
                    // Intervals always append, whatever their appendToPrevious says, and start a
                    // group of their own length.
                    if (animation is UIAnimationInterval)
                    {
                        seq.AppendInterval(animation.duration);
                        result.duration += lastJoinedDuration;
                        lastJoinedDuration = animation.duration;
                    }
                    else
                    {
                        var type = animation.GetType();
                        // Only the first enabled animation of each concrete type is played with
                        // true; later ones of the same type get false.
                        var shouldCaptureStartValue = false;
                        if (!playedTypes.Contains(type))
                        {
                            shouldCaptureStartValue = true;
                            playedTypes.Add(type);
                        }

                        if (animation.appendToPrevious)
                        {
                            result.duration += lastJoinedDuration;
                            seq.Append(animation.Play(shouldCaptureStartValue,
                                this._showDebugInfo));

                            lastJoinedDuration = animation.duration;
                        }
                        else
                        {
                            // Join places the item at the start time of the last appended item, so
                            // it runs in parallel with that item.
                            seq.Join(animation.Play(shouldCaptureStartValue, this._showDebugInfo));
                            lastJoinedDuration = Mathf.Max(animation.duration, lastJoinedDuration);
                        }
                    }
                }
            }

            result.duration += lastJoinedDuration;

            if (this._showDebugInfo)
            {
                seq.AppendCallback(() => { PrettyLog.Log("Playlist @ {0} is completed", playlistName); });
            }

            // Callbacks run in order: the completion log, then the reset, then onEnd, so onEnd
            // sees the reset state.
            if (resetOnComplete)
            {
                seq.AppendCallback(() => { this.ResetToStartStateInternal(animations, playlistName); });
            }
            if (onEnd != null)
            {
                seq.AppendCallback(() => { onEnd.Invoke(); });
            }

            result.tween = seq;
            return result;
        }

        /// <summary>
        /// Resets only the first enabled animation of each type, the same ones that
        /// PlayAnimationsInternal plays with true.
        /// </summary>
        protected void ResetToStartStateInternal(List<UIAnimationBase> animations, string playlistName)
        {
            this.Initialize();
            if (animations == null || animations.Count == 0)
            {
                return;
            }

            var playedTypes = new List<System.Type>();
            foreach (var animation in animations)
            {
                if (animation.enabled)
                {
                    var type = animation.GetType();
                    if (!playedTypes.Contains(type))
                    {
                        animation.ResetToStartState();
                        playedTypes.Add(type);
                    }
                }
            }

            if (this._showDebugInfo)
            {
                PrettyLog.Log("Playlist @ {0} has been reset to start state", playlistName);
            }
        }

        /// <summary>
        /// Initializes every animation before writing. The target list is cleared first, then null
        /// entries and those with isDeserialized false are skipped.
        /// </summary>
        protected void SerializeAnimations(List<UIAnimationBase> animations, List<string> serializedAnimations)
        {
            this.InitializeAnimationsInternal(animations);
            serializedAnimations.Clear();
            foreach (UIAnimationBase animation in animations)
            {
                if (animation != null && animation.isDeserialized)
                {
                    serializedAnimations.Add(animation.Serialize());
                }
            }
        }

        public string SerializePlaylist(int animationsHash)
        {
            // because of the nature of ISerializationCallbackReceiver, I must call OnBeforeSerialize manually,
            // or otherwise the last animation won't haven been serialized if InitializeAnimations is not called
            this.OnBeforeSerialize();

            // The output is the header followed by the entries joined with '|'.
            return $"{SerializedHeader}{string.Join("|", this.GetSerializedPlaylistById(animationsHash).ToArray())}";
        }

        /// <summary>
        /// An invalid header logs an error and changes nothing. Otherwise it strips the header and
        /// splits on '|', dropping empty parts. It then appends the entries, or replaces existing
        /// ones when isOverwrite is set, and rebuilds and initializes the live animations.
        /// </summary>
        public void DeserializePlaylist(int animationsHash, string data, bool isOverwrite)
        {
            if (!data.StartsWith(SerializedHeader))
            {
                PrettyLog.Error("Invalid UIAnimationPlaylist serialized data: \n{0}", data);
                return;
            }

            var serializedArray = data.Substring(SerializedHeader.Length)
                .Split(new string[]
                {
                    "|"
                }, System.StringSplitOptions.RemoveEmptyEntries);

            var destCollection = this.GetSerializedPlaylistById(animationsHash);

            if (isOverwrite)
            {
                destCollection.Clear();
            }

            destCollection.AddRange(serializedArray);

            this.DoDeserialize();
            this.InitializeAnimations();
        }

        /// <summary>
        /// Maps the hash of a live animation list to the string list that stores it.
        /// </summary>
        protected abstract List<string> GetSerializedPlaylistById(int animationsHash);

        public abstract void OnBeforeSerialize();

        public abstract void OnAfterDeserialize();

        protected abstract void DoDeserialize();

        #endregion
    }
}
