/*
 * On each slow update, fills an image to the battery level and blends its colour from the empty to
 * the full colour by the same fraction.
 */
using Components;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Common.Toolbar {

	public class BatteryView : SlowUpdateBehaviour
	{
		[SerializeField]
		Image m_progressImg;
		[SerializeField]
		Color m_fullColor;
		[SerializeField]
		Color m_emptyColor;


		float progress {
			set {
				m_progressImg.fillAmount = value;
				m_progressImg.color = Color.Lerp (m_emptyColor, m_fullColor, value);
			}
		}
		float batteryLevel{
			get{ 
				// The editor shows a random level, and non-mobile platforms keep the bar full.
				if (FeatureConfig.IsInEditor) {
					return UnityEngine.Random.Range(0f,1f);

				}

				if (FeatureConfig.IsMobile) {
					return  SystemInfo.batteryLevel;	
				}

				return 1f;
				
			}
		}
		protected override void OnUpdate ()
		{
            this.progress = batteryLevel;
		}
	}

}
