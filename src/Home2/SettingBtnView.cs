/*
 * Opens the music and sound settings panel from this object's button. The panel closes by itself
 * after resetTime seconds or on the next click. Toggle kills the running tween before flipping
 * isPopup and playing the in or out animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Components.UIAnimation;
namespace Home2
{
	public class SettingBtnView : MonoBehaviour
	{
		[SerializeField] UIAnimationInOutPlaylist musicAndSoundSettingUiAnim;
		[SerializeField] float resetTime = 1.5f;
		bool isPopup = false;
		Tween tweenAnim;
		void Start()
		{
			var btn = GetComponent<Button>();
			btn.onClick.AddListener(Toggle);
			musicAndSoundSettingUiAnim.PlayOut();
		}

		void Toggle()
		{
			isPopup = !isPopup;
			tweenAnim?.Kill();
			if(isPopup)
			{
				// The final callback re-enters Toggle, which closes the panel.
				tweenAnim = DOTween.Sequence().Append(musicAndSoundSettingUiAnim.PlayIn().tween).AppendInterval(resetTime).AppendCallback(Toggle);
			}
			else
			{
				tweenAnim = musicAndSoundSettingUiAnim.PlayOut().tween;
			}
		}
	}
}
