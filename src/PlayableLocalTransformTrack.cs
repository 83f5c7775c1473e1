/*
 * Timeline track that accepts transform clips and binds to a Transform. It creates the transform
 * mixer with inputCount inputs; GatherProperties only defers to the base.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[TrackColor(0.8550f, 0.8623f, 0.8700f)]
[TrackClipType(typeof(PlayableLocalTransformClip))]
[TrackBindingType(typeof(Transform))]
public class PlayableLocalTransformTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        return ScriptPlayable<PlayableLocalTransformMixerBehaviour>.Create(graph, inputCount);
    }

    public override void GatherProperties(PlayableDirector director, IPropertyCollector driver)
    {
        base.GatherProperties(director, driver);
    }
}
