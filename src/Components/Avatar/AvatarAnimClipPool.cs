/*
 * Serializable clip entries for the avatar animation pools: a single clip with an optional key,
 * stance limit and emotion sequence, and a group that adds begin and end clips around the main
 * one.
 */
using System;
using UnityEngine;

namespace Components.Avatar
{
    /// <summary>
    /// 动作片段节点，持有一个AnimationClip
    /// </summary>
    [Serializable]
    public class Clip
    {
        public AnimationClip clip;
        public string key;

        public virtual AnimationClip[] Clips => new[] { clip };
        public virtual float timeLength => clip == null ? 0 : clip.length;

        // 站姿限制（用于特殊情况动画指定站姿要求）
        public AvatarStanceGroup stanceLimit = AvatarStanceGroup.Empty;
        [HideInInspector] public bool IsBindEmotionSequence = false;
        public AvatarEmotion[] EmotionSequence;
    }

    /// <summary>
    /// 动作片段组，持有三个AnimationClip，通常用于过场播放
    /// </summary>
    [Serializable]
    public class ClipGroup : Clip
    {
        public AnimationClip beginClip;
        public AnimationClip endClip;

        public override AnimationClip[] Clips => new[] { beginClip, clip, endClip };
        /// <summary>
        /// Sums all three parts with missing begin or end clips counted as 0, e.g. a 2s main clip
        /// plus a 1s begin clip and no end clip gives 3s.
        /// </summary>
        public override float timeLength => clip.length + safeLength(beginClip) + safeLength(endClip);

        private float safeLength(AnimationClip clip)
        {
            return clip == null ? 0 : clip.length;
        }
    }
}
