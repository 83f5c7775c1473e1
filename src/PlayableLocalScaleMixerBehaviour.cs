/*
 * Track mixer that sets the bound Transform's localScale each frame. The value is the weighted sum
 * of the clip scales, plus the remembered default scale times the leftover weight.
 */
using UnityEngine;
using UnityEngine.Playables;

public class PlayableLocalScaleMixerBehaviour : PlayableBehaviour
{
	private Vector3 m_DefaultLocalScale;
	private Vector3 m_AssignedLocalScale;
	private Transform m_TrackBinding;
	
	public override void ProcessFrame(Playable playable, FrameData info, object playerData) {
		m_TrackBinding = playerData as Transform;

		if (m_TrackBinding == null)
			return;

		// A scale that differs from what this mixer last wrote was changed elsewhere, so it
		// becomes the new default. With no active clips, total weight 0 leaves the default in
		// place.
		if (m_TrackBinding.localScale != m_AssignedLocalScale) {
			m_DefaultLocalScale = m_TrackBinding.localScale;
		}

		int inputCount = playable.GetInputCount();
		
		Vector3 addLocalScale = Vector3.zero;
		

		float totalWeight = 0f;
		float greatestWeight = 0f;

		for (int i = 0; i < inputCount; i++) {
			float inputWeight = playable.GetInputWeight(i);
			ScriptPlayable<PlayableLocalScaleBehaviour> inputPlayable = (ScriptPlayable<PlayableLocalScaleBehaviour>)playable.GetInput(i);
			PlayableLocalScaleBehaviour input = inputPlayable.GetBehaviour();

			addLocalScale += input.localScale * inputWeight;
			
			totalWeight += inputWeight;

			if (inputWeight > greatestWeight) {
				greatestWeight = inputWeight;
			}
		}

		// E.g. default (1,1,1) and one clip (2,2,2) at weight 0.25 give 0.5 + 0.75 =
		// (1.25,1.25,1.25).
		m_AssignedLocalScale = addLocalScale + m_DefaultLocalScale * (1f - totalWeight);

		m_TrackBinding.localScale = m_AssignedLocalScale;
	}
}
