/*
 * Stepper control whose sub and add buttons move the value by the step within the min and max
 * bounds. Each change, including Init, refreshes the text, disables the button at a limit and
 * raises OnValueChanged.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Common.UI{
	public class NumSelector : MonoBehaviour
	{
		[SerializeField]
		Button ButtonSub;
		[SerializeField]
		Button ButtonAdd;
		[SerializeField]
		Text    TextValue;

		int     m_maxValue;
		int		m_minValue;
		int		m_curValue;
		int		m_step;

		public event EventHandler OnValueChanged;

		public int Value{
			get{ return m_curValue; }
		}
		public void Init(int maxValue,int minValue,int defaultValue,int step =1)
		{
			// Max comes first in the arguments; equal max and min is accepted.
			if(maxValue < minValue)
			{
				throw new ArgumentException("invalid argument!");
			}

			m_maxValue = maxValue;
			m_minValue = minValue;
			m_curValue = Mathf.Clamp(defaultValue,minValue,maxValue);
			// The step is capped at the range width, so Init(10, 0, 5, 20) steps by 10, and a
			// zero-width range gives step 0.
			m_step	   = Mathf.Min(step,maxValue - minValue);

			RefreshView();

		}

		void Awake ()
		{
			ButtonSub.onClick.AddListener(OnBtnSubClick);
			ButtonAdd.onClick.AddListener(OnBtnAddClick);
		}

		void OnBtnSubClick()
		{
			// Clamping at the bound means a step that overshoots lands exactly on the limit.
			m_curValue = Mathf.Max(m_minValue, m_curValue - m_step);
			RefreshView();
		}

		void OnBtnAddClick()
		{
			m_curValue = Mathf.Min(m_maxValue, m_curValue + m_step);
			RefreshView();
		}

		void RefreshView()
		{
			TextValue.text = m_curValue.ToString();
			ButtonAdd.interactable = m_curValue < m_maxValue;
			ButtonSub.interactable = m_curValue > m_minValue;

			if(OnValueChanged != null)
				OnValueChanged( this, EventArgs.Empty);
		}
	}
}
