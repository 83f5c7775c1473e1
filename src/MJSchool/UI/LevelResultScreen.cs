/*
 * Result panel for one question. SetSuccess or SetFail disables the continue button and its tips,
 * fills in the message, score and time, and toggles the success mark. Show activates the panel and
 * fades it in, and Hide fades it out, deactivates it and then calls onHidden.
 */
using UnityEngine;
using UnityEngine.UI;
using Components.UIAnimation;
using DG.Tweening;
using System;

namespace MJSchool.UI
{
	public class LevelResultScreen : MonoBehaviour
	{
		public string msgSuccess = "本题获得";
		public string msgFail = "本题获得";
		public UIAnimationInOutPlaylist fadeInOut;
		public Text txtMessage;
		public Text txtScore;
		public Text txtTime;
		public GameObject successMark;
		public Button btnContinue;
		public GameObject goContinueTips;

		public Action onHidden;

		/// <summary>
		/// 本界面上绝大部分按钮、元素的访问权限（禁止玩家在动画、判分过程中操作）
		/// </summary>
		public bool interactable
		{
			set {
				btnContinue.interactable = value;
				goContinueTips.gameObject.SetActive(value);
			}
		}

		public void SetSuccess(int score, float time)
		{
			interactable = false;
			txtMessage.text = msgSuccess;
			UpdateScoreAndTime(score, time);
			successMark.gameObject.SetActive(true);
		}

		public void SetFail(int score, float time)
		{
			interactable = false;
			txtMessage.text = msgFail;
			UpdateScoreAndTime(score, time);
			successMark.gameObject.SetActive(false);
		}

		private void UpdateScoreAndTime(int score, float time)
		{
			txtScore.text = score.ToString();
			// Two decimals: 3.5 seconds shows as "3.50".
			txtTime.text = time.ToString("F2");
		}

		public void Show()
		{
			gameObject.SetActive(true);
			fadeInOut.PlayIn();
		}

		public void Hide()
		{
			// Skips the fade-out when the panel is already inactive; onHidden is raised only after
			// a fade-out completes.
			if (!gameObject.activeSelf) {
				return;
			}
			fadeInOut.PlayOut().tween.OnComplete(() => {
				gameObject.SetActive(false);
				if (onHidden != null) {
					onHidden();
				}
			});
		}
	}
}
