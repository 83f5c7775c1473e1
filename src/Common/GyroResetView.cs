/*
 * Shows or hides a gyroscope reset button: Show sets it directly, and a model with isResetOrigin
 * set hides it.
 */
using UnityEngine;

using Components.Attributes;
using Components.Effect.DynamicUI;
using GameBase;
using Components;
using DG.Tweening;
using DG.Tweening.Core;

namespace Common
{
public class GyroResetView : ModelingViewInTime<GyroResetView.Model>
{
	[SerializeField]
	GameObject m_BtnObj;

	public void Show(bool isShow)
	{
		m_BtnObj.SetActive (isShow);
	}

	public void OnClickBtn()
	{
	}

	protected override void UpdateModel(Model model, ref float timeTaken)
	{
		// A false flag leaves the button as it is.
		if (model.isResetOrigin) 
		{
			m_BtnObj.SetActive (false);
		}

	}

		[EventQueueMessage(AppController.k_GameSign, "game", Channel = "game.model.common")]
		public class Model
		{
			public bool isResetOrigin;
		}
}
}
