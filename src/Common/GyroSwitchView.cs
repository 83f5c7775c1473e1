/*
 * Drives an on/off gyroscope switch. InitShow sets the starting icons and state. Each toggle flips
 * the state, redraws both icons, reports it through GAImportRoom and stores it per user under
 * "UseGyroRotateCamera". The static IsInLifeTime, copied from the model, reloads the stored value
 * and limits the switch to one change.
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
public class GyroSwitchView : ModelingViewInTime<GyroSwitchView.Model>
{
	[SerializeField]
	GameObject m_OnObj;
	[SerializeField]
	GameObject m_OffObj;
	[SerializeField]
	GameObject m_GyroResetBtnObj;

	bool m_IsEnableGyro;

	/// <summary>
	/// Cleared at the start of every toggle and set back only when IsInLifeTime is false, so while
	/// it is true this instance accepts a single change.
	/// </summary>
	bool m_IsCanChangeState = true;

	public static bool IsInLifeTime;

	public void InitShow(bool isEnable)
	{
		m_OnObj.SetActive (isEnable);
		m_OffObj.SetActive (!isEnable);
		var userName = AppController.Instance.getUserLoginInfo ().userName;

        m_IsEnableGyro = isEnable;
	}

	public void OnChangeToOn()
	{
        ChangeState ();	
	}

	public void OnChangeToOff()
	{
        ChangeState ();
    }

    void ChangeState()
    {
        if (m_IsCanChangeState)
        {
            m_IsCanChangeState = false;
            string userName = AppController.Instance.getUserLoginInfo().userName;
            m_IsEnableGyro = !m_IsEnableGyro;
            m_OnObj.SetActive(m_IsEnableGyro);
            m_OffObj.SetActive(!m_IsEnableGyro);

            if (!m_IsEnableGyro)
            {
                // Turning the gyro off also hides the reset button; turning it on doesn't show it.
                m_GyroResetBtnObj.SetActive(false);
            }

            GAImportRoom.Gyroscope(m_IsEnableGyro);

            PlayerArchiveHelper.instance().SetGlobalValue(userName, "UseGyroRotateCamera", m_IsEnableGyro, false);

            if (!IsInLifeTime)
            {
                m_IsCanChangeState = true;
            }
        }
    }

	protected override void UpdateModel(Model model, ref float timeTaken)
	{
		IsInLifeTime = model.isInLifeTime;
		if (IsInLifeTime) 
		{
			var userName = AppController.Instance.getUserLoginInfo ().userName;
			// Only the field is reloaded here; the on/off icons are not redrawn.
			m_IsEnableGyro = PlayerArchiveHelper.instance ().GetGlobalValue (userName, "UseGyroRotateCamera", false);
		}
	}

		[EventQueueMessage(AppController.k_GameSign, "game", Channel = "game.model.common")]
		public class Model
		{
			public bool isInLifeTime;
		}
}
}
