/*
 * Supplies the room's sound effects. Four clips are assigned through serialized fields, and each
 * Play method plays one once on the system audio source and returns playOneShot's value.
 * InitDialect provides the CSMJDialect used by the base manager.
 */
using Mahjong;
using UnityEngine;

namespace CSMJ.Room
{
	public class CSMJAudioSourceManager : MahjongAudioSourceManagerGeneric<CSMJAudioSourceManager>
	{	            
		[SerializeField]
		private AudioClip _birdClip;
        
		[SerializeField]
		private AudioClip _birdTurnClip;
        
		[SerializeField]
		private AudioClip _birdFlyClip;
        
		[SerializeField]
		private AudioClip _piaoClip;
        
		protected override MahjongDialect InitDialect()
		{
			return new CSMJDialect();
		}

		public float PlayBirdSfx()
		{
			return playOneShot(m_SystemAudio, _birdClip);
		}
        
		public float PlayTurnBirdSfx()
		{
			return playOneShot(m_SystemAudio, _birdTurnClip);
		}
        
		public float PlayFlyBirdSfx()
		{
			return playOneShot(m_SystemAudio, _birdFlyClip);
		}
        
		/// <summary>
		/// Called by the controller when the player joins piao.
		/// </summary>
		public float PlayPiaoSfx()
		{
			return playOneShot(m_SystemAudio, _piaoClip);
		}		
	}
}
