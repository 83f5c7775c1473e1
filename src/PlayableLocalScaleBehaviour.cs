/*
 * Per-clip data for the scale track: the local scale each clip contributes to the mixer's weighted
 * blend.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

[Serializable]
public class PlayableLocalScaleBehaviour : PlayableBehaviour
{
    public Vector3 localScale;
}
