/*
 * Shows the question counter and how many winning tiles to pick, fading in on Show and out on
 * Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using Components.UIAnimation;
using DG.Tweening;

namespace MJSchool.UI
{
	public class QuestionNumWidget : MonoBehaviour
	{
		[SerializeField] private UIAnimationInOutPlaylist m_FadeFx;
		[SerializeField] private Text m_NumText;
		[SerializeField] private Text m_TotalText;
		[SerializeField] private Text m_TipsText;
		[SerializeField] private string m_FmtTips = "请选出{0}张可胡的牌";
		
		public void UpdateData(int num, int total, int answerCount)
		{
			m_NumText.text = num.ToString();
			// For example, UpdateData(3, 10, 2) shows "3", "/ 10", and the tips format filled with
			// 2.
			m_TotalText.text = "/ " + total.ToString();
			m_TipsText.text = string.Format(m_FmtTips, answerCount);
		}

		public void Show()
		{
			gameObject.SetActive(true);
			m_FadeFx.PlayIn();
		}

		public void Hide()
		{
			if (!gameObject.activeSelf) {
				return;
			}
			m_FadeFx.PlayOut().tween.OnComplete(() => {
				gameObject.SetActive(false);
			});
		}
	}
}
