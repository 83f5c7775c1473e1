/*
 * Timeline track that accepts scale clips and binds to a Transform. It creates the scale mixer
 * with inputCount inputs; GatherProperties only defers to the base.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[TrackColor(0.8550f, 0.8623f, 0.8700f)]
[TrackClipType(typeof(PlayableLocalScaleClip))]
[TrackBindingType(typeof(Transform))]
public class PlayableLocalScaleTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        return ScriptPlayable<PlayableLocalScaleMixerBehaviour>.Create(graph, inputCount);
    }

    public override void GatherProperties(PlayableDirector director, IPropertyCollector driver)
    {
        base.GatherProperties(director, driver);
    }
}
