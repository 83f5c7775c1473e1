/*
 * A playlist with a single list. Play builds one sequence from _animations through the base class,
 * with an optional reset when it completes, and ResetToStartState restores the start state. Before
 * serialization the list is stored as strings in _serializedAnimations, and after deserialization
 * it is rebuilt from them.
 */
using System.Collections.Generic;
using Cheers;
using UnityEngine;

namespace Components.UIAnimation
{
    [ExecuteInEditMode]
    public class UIAnimationPlaylist : UIAnimationPlaylistBase
    {
        public List<UIAnimationBase> _animations = new List<UIAnimationBase>();

        [SerializeField, HideInInspector]
        private List<string> _serializedAnimations = new List<string>();

        public bool resetOnCompleteAll;

        public override void InitializeAnimations()
        {
            this.InitializeAnimationsInternal(this._animations);
        }

        public override void Clear()
        {
            this._animations.Clear();
            this._serializedAnimations.Clear();
        }

        [ClickMe]
        public AnimResult Play()
        {
            return this.PlayAnimationsInternal(this._animations, this.resetOnCompleteAll, this.gameObject.name);
        }

        [ClickMe]
        public void ResetToStartState()
        {
            this.ResetToStartStateInternal(this._animations, this.gameObject.name);
        }


        /// <summary>
        /// With only one list the hash is ignored, and this string list is returned for any value.
        /// </summary>
        protected override List<string> GetSerializedPlaylistById(int animationsHash)
        {
            return this._serializedAnimations;
        }

        public override void OnBeforeSerialize()
        {
            this.SerializeAnimations(this._animations, this._serializedAnimations);
        }

        public override void OnAfterDeserialize()
        {
            this.DoDeserialize();
        }

        /// <summary>
        /// Replaces every live animation with a newly deserialized one, in the stored order; a null
        /// string list leaves the live list empty.
        /// </summary>
        protected override void DoDeserialize()
        {
            this._animations.Clear();
            if (this._serializedAnimations != null)
            {
                foreach (var serializedAnim in this._serializedAnimations)
                {
                    this._animations.Add(UIAnimationBase.Deserialize(serializedAnim));
                }
            }
        }
    }
}
