/*
 * Mixer that blends the bound Transform's local position, scale and Euler angles each frame. Each
 * channel is the weighted sum of the clip values plus that channel's default times (1 - total
 * weight). A channel's default is re-captured whenever the Transform's current value differs from
 * what the mixer last assigned, so changes made outside the timeline become the new baseline.
 */
using UnityEngine;
using UnityEngine.Playables;

public class PlayableLocalTransformMixerBehaviour : PlayableBehaviour
{
	private Vector3 m_DefaultLocalPosition;
	private Vector3 m_DefaultLocalScale;
	private Vector3 m_DefaultLocalEulerAngles;
	private Vector3 m_AssignedLocalPosition;
	private Vector3 m_AssignedLocalScale;
	private Vector3 m_AssignedLocalEulerAngles;
	private Transform m_TrackBinding;
	
	public override void ProcessFrame(Playable playable, FrameData info, object playerData) {
		m_TrackBinding = playerData as Transform;

		if (m_TrackBinding == null)
			return;

		// Checked per channel, so an outside change to position alone keeps the scale and rotation
		// defaults.
		if (m_TrackBinding.localPosition != m_AssignedLocalPosition) {
			m_DefaultLocalPosition = m_TrackBinding.localPosition;
		}

		if (m_TrackBinding.localScale != m_AssignedLocalScale) {
			m_DefaultLocalScale = m_TrackBinding.localScale;
		}

		if (m_TrackBinding.localEulerAngles != m_AssignedLocalEulerAngles) {
			m_DefaultLocalEulerAngles = m_TrackBinding.localEulerAngles;
		}

		int inputCount = playable.GetInputCount();
		
		Vector3 addLocalPosition = Vector3.zero;
		Vector3 addLocalScale = Vector3.zero;
		Vector3 addLocalEulerAngles = Vector3.zero;


		float totalWeight = 0f;
		float greatestWeight = 0f;

		for (int i = 0; i < inputCount; i++) {
			float inputWeight = playable.GetInputWeight(i);
			// The cast expects every input to be a transform-behaviour ScriptPlayable, as the
			// track's clip type produces.
			ScriptPlayable<PlayableLocalTransformBehaviour> inputPlayable = (ScriptPlayable<PlayableLocalTransformBehaviour>)playable.GetInput(i);
			PlayableLocalTransformBehaviour input = inputPlayable.GetBehaviour();

			addLocalPosition += input.localPosition * inputWeight;
			addLocalScale += input.localScale * inputWeight;
			// Angles are blended as plain numbers per component: 350 and 10 at weight 0.5 each
			// give 180.
			addLocalEulerAngles += input.localEulerAngles * inputWeight;

			totalWeight += inputWeight;

			if (inputWeight > greatestWeight) {
				greatestWeight = inputWeight;
			}
		}

		// E.g. default position (0,0,0) and a clip at (4,0,0) with weight 0.5 give (2,0,0).
		m_AssignedLocalPosition = addLocalPosition + m_DefaultLocalPosition * (1f - totalWeight);
		m_TrackBinding.localPosition = m_AssignedLocalPosition;

		m_AssignedLocalScale = addLocalScale + m_DefaultLocalScale * (1f - totalWeight);
		m_TrackBinding.localScale = m_AssignedLocalScale;

		m_AssignedLocalEulerAngles = addLocalEulerAngles + m_DefaultLocalEulerAngles * (1f - totalWeight);
		// Unity may hand localEulerAngles back normalized, so the value read back is kept for the
		// comparison on the next frame.
		m_TrackBinding.localEulerAngles = m_AssignedLocalEulerAngles;
		m_AssignedLocalEulerAngles = m_TrackBinding.localEulerAngles;

	}
}
