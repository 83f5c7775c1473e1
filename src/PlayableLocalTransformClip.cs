/*
 * Timeline clip asset that builds a ScriptPlayable of the transform behaviour from its serialized
 * template. It declares blending support so overlapping clips can crossfade in the mixer.
 */
using System;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

[Serializable]
public class PlayableLocalTransformClip : PlayableAsset, ITimelineClipAsset
{
    public PlayableLocalTransformBehaviour template = new PlayableLocalTransformBehaviour ();

    public ClipCaps clipCaps
    {
        get { return ClipCaps.Blending; }
    }

	public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
	{
		var playable = ScriptPlayable<PlayableLocalTransformBehaviour>.Create(graph, template);
		return playable;
	}
}
