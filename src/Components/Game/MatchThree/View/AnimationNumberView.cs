using UnityEngine;
using UnityEngine.UI;

namespace Components.Game.MatchThree.View
{
	/// <summary>
	/// 分数动画数字：a score popup for the scores from ScoreRangeMin to ScoreRangeMax (both
	/// included); it shows the number and removes itself after its show time.
	/// </summary>
	public class AnimationNumberView : MonoBehaviour
	{
		public int ScoreRangeMin;
		public int ScoreRangeMax;
		[SerializeField] Text NumberText = null!;
		[SerializeField] float ShowSeconds = 1f;

		public void ShowNumber(string number)
		{
			if (NumberText != null)
			{
				NumberText.text = number;
			}
			Destroy(gameObject, ShowSeconds);
		}
	}
}
