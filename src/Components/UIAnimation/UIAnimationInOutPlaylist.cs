/*
 * Keeps two animation playlists on top of UIAnimationPlaylistBase, one for showing and one for
 * hiding. PlayIn and PlayOut record the new state before building the sequence. They return an
 * empty result without playing when the state already matches, so repeated calls in the same
 * direction do nothing. Each list is stored as strings in its own hidden list: OnBeforeSerialize
 * writes both lists, and OnAfterDeserialize rebuilds the live animation objects from them.
 */
#region

using System.Collections.Generic;
using Cheers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

#endregion

namespace Components.UIAnimation
{
    [ExecuteInEditMode]
    public class UIAnimationInOutPlaylist : UIAnimationPlaylistBase
    {
        #region Public Methods and Operators

        public override void InitializeAnimations()
        {
            InitializeAnimationsInternal(this._inAnimations);
            InitializeAnimationsInternal(this._outAnimations);
        }

        public override void Clear()
        {
            this._inAnimations.Clear();
            this._inSerializedAnimations.Clear();

            this._outAnimations.Clear();
            this._outSerializedAnimations.Clear();
        }

        [ClickMe]
        public AnimResult PlayIn()
        {
            // The state is set even when the list is empty or the object is inactive. Example:
            // Unset, then PlayIn, plays; a second PlayIn returns a null tween with duration 0
            // until PlayOut runs.
            if (this.state == State.In)
            {
                // will not play IN when current state is IN
                return new AnimResult(null, 0);
            }
            this.state = State.In;

            // The suffix names this playlist in debug logs and reset logs.
            return this.PlayAnimationsInternal(this._inAnimations, this.resetOnCompleteIn,
                this.gameObject.name + "_IN",
                this.onInStart, this.onInEnd);
        }

        [ClickMe]
        public AnimResult PlayOut()
        {
            if (this.state == State.Out)
            {
                // will not play OUT when current state is OUT
                return new AnimResult(null, 0);
            }
            this.state = State.Out;

            return this.PlayAnimationsInternal(this._outAnimations, this.resetOnCompleteOut,
                this.gameObject.name + "_OUT",
                this.onOutStart, this.onOutEnd);
        }

        [ClickMe]
        public void ResetToStartStateIN()
        {
            this.ResetToStartStateInternal(this._inAnimations, this.gameObject.name + "_IN");
        }

        [ClickMe]
        public void ResetToStartStateOUT()
        {
            this.ResetToStartStateInternal(this._outAnimations, this.gameObject.name + "_OUT");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Chooses the string list by comparing the hash with each live list's GetHashCode, so
        /// callers must pass the hash of _inAnimations or _outAnimations; any other value returns
        /// null.
        /// </summary>
        protected override List<string> GetSerializedPlaylistById(int animationsHash)
        {
            if (animationsHash == this._inAnimations.GetHashCode())
            {
                return this._inSerializedAnimations;
            }
            if (animationsHash == this._outAnimations.GetHashCode())
            {
                return this._outSerializedAnimations;
            }
            return null;
        }

        public override void OnBeforeSerialize()
        {
            this.SerializeAnimations(this._inAnimations, this._inSerializedAnimations);
            this.SerializeAnimations(this._outAnimations, this._outSerializedAnimations);
        }

        public override void OnAfterDeserialize()
        {
            this.DoDeserialize();
        }

        /// <summary>
        /// Clears both live lists first, so the string lists become the only source; the live
        /// objects are replaced, not merged.
        /// </summary>
        protected override void DoDeserialize()
        {
            this._inAnimations.Clear();
            this._outAnimations.Clear();

            if (this._inSerializedAnimations != null)
            {
                foreach (var serializedAnim in this._inSerializedAnimations)
                {
                    this._inAnimations.Add(UIAnimationBase.Deserialize(serializedAnim));
                }
            }

            if (this._outSerializedAnimations != null)
            {
                foreach (var serializedAnim in this._outSerializedAnimations)
                {
                    this._outAnimations.Add(UIAnimationBase.Deserialize(serializedAnim));
                }
            }
        }

        #endregion

        #region Fields

        public List<UIAnimationBase> _inAnimations = new List<UIAnimationBase>();
        public List<UIAnimationBase> _outAnimations = new List<UIAnimationBase>();

        [SerializeField, HideInInspector]
        private List<string> _inSerializedAnimations = new List<string>();

        [SerializeField, HideInInspector]
        private List<string> _outSerializedAnimations = new List<string>();

        /// <summary>
        /// Starts as Unset, so the first call in either direction plays.
        /// </summary>
        [Help("若当前状态为IN，则播放PlayIn无效果；若当前状态是OUT，则播放PlayOut无效果")]
        public State state;

        public bool resetOnCompleteIn;

        public bool resetOnCompleteOut;

        public UnityEvent onInStart;
        public UnityEvent onInEnd;
        public UnityEvent onOutStart;
        public UnityEvent onOutEnd;

        public enum State
        {
            Unset = 0,
            In,
            Out
        }

        #endregion
    }
}
