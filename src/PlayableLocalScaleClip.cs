/*
 * Timeline clip asset that builds a ScriptPlayable of the scale behaviour from its serialized
 * template. It declares blending support so overlapping clips can crossfade in the mixer.
 */
using System;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

[Serializable]
public class PlayableLocalScaleClip : PlayableAsset, ITimelineClipAsset
{
    public PlayableLocalScaleBehaviour template = new PlayableLocalScaleBehaviour();

    public ClipCaps clipCaps
    {
        get { return ClipCaps.Blending; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<PlayableLocalScaleBehaviour>.Create(graph, template);
        return playable;
    }
}
