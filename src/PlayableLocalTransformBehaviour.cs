/*
 * Per-clip target local position, scale and Euler angles read by the transform mixer.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

[Serializable]
public class PlayableLocalTransformBehaviour : PlayableBehaviour
{
	public Vector3 localPosition;    
	public Vector3 localScale;
	public Vector3 localEulerAngles;
}
