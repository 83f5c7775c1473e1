/*
 * Fills one player's row of the round result panel from a room character. The row shows player
 * info, the winner label, the dealer and pao flags, the animated score and money change, and
 * experience or level-up effects. UpdateInfo drives all of it. When the money-change animation
 * finishes, it starts a second animation that adds the won chips to the displayed balance. A money
 * sound on the row's audio source is switched on for winners and off again when the animations
 * complete. Subclasses can change which score and money values are shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong
{
	public class MahjongBalancePlayer : MonoBehaviour
	{
		public string normalWinName = "胡";

		public string zimoWinName = "自摸";

		[SerializeField]
		protected MahjongPlayerInfo _playerInfo;

		[SerializeField]
		protected DigitSprite _score;

		[SerializeField]
		protected DigitSprite _changeMoney;

		[SerializeField]
		protected Text _winName;

		[SerializeField]
		protected GameObject _paoFlag;

		[SerializeField]
		protected GameObject _levelUpFx;

		[SerializeField]
		protected NumberColor _positiveColor;
		[SerializeField]
		protected NumberColor _negativeColor;
		[SerializeField]
		protected NumberColor _highlightColor;

		[SerializeField] protected AudioSource _audioSrc;   //马上发财 特效跳动的数字 的声音播放器

		public MahjongRoomCharacter Chr { get; private set; }

		protected virtual void Start()
		{
			// Until UpdateInfo runs, the winner label holds the plain win name and is hidden, and
			// both numbers read 0.
			_winName.text = this.normalWinName;
			_winName.gameObject.SetActive(false);
			_paoFlag.SetActive(false);

			_score.Value = 0;
			_changeMoney.Value = 0;

			_paoFlag.SetActive(false);
		}

		public virtual void UpdateInfo(MahjongRoomCharacter chr)
		{
			this.Chr = chr;

			if (_playerInfo != null)
			{
				_playerInfo.UpdateInfo(Chr);
			}

			if (chr.isWinner)
			{
				_winName.gameObject.SetActive(true);
				// Non-winners keep the label hidden. Winners see the self-draw name when IsZimo is
				// set.
				_winName.text = Chr.IsZimo ? zimoWinName : normalWinName;
			}

			_playerInfo.ToggleDealerFlag(chr.isDealer);

			if (Chr.IsPao)
				StartCoroutine(ShowPaoFxCo());

			UpdateGameScore(this.Chr);
			UpdateMoneyChange(this.Chr, this.Chr.isWinner);

			UpdateExpAndGrade(this.Chr);
		}

		protected void UpdateGameScore(MahjongRoomCharacter chr)
		{
			var newScore = GetGameScore(chr);

			// A score of 0 or below takes the negative color, and only a positive score is
			// highlighted.
			bool isPlus = newScore > 0;
			Utils.PlayNumberAnimation(this._score, newScore,
				isPlus ? _highlightColor : _negativeColor,
				null,
				0.5f);
		}

		protected virtual int GetGameScore(MahjongRoomCharacter chr)
		{
			return chr.totalScore;
		}

		protected void UpdateMoneyChange(MahjongRoomCharacter chr, bool isWinner)
		{
			if (isWinner)
			{
				MahjongAudioSourceManager.Instance.ToggleMoneyChangeSfx(_audioSrc, true);
			}

			var newMoney = GetMoneyChange(chr);

			// On completion the winner's sound is switched off. The balance animation then runs
			// only when the change is not zero.
			Utils.PlayNumberAnimation(this._changeMoney, newMoney,
				newMoney > 0 ? _positiveColor : _negativeColor,
				() =>
				{
					if (isWinner)
					{
						MahjongAudioSourceManager.Instance.ToggleMoneyChangeSfx(_audioSrc, false);
					}

					if (newMoney != 0)
					{
						this.UpdatePlayerMoney(chr);
					}
				},
			0.5f);		// 需求调整为0.5s
		}

		protected virtual long GetMoneyChange(MahjongRoomCharacter chr)
		{
			return chr.m_WonChip;
		}

		protected void UpdateExpAndGrade(MahjongRoomCharacter chr)
		{
			//经验值
			if (GameBase.TGrade.IsGainExperience(chr.m_Grade, chr.m_UpgradeInfo))
			{
				StartCoroutine(ShowAddExpFxCo(chr.m_Grade, chr.m_UpgradeInfo));
			}
			else if (GameBase.TGrade.IsUpdateGrade(chr.m_Grade, chr.m_UpgradeInfo))
			{
				StartCoroutine(ShowLevelUpFxCo(chr.m_UpgradeInfo));
			}
		}

		protected IEnumerator ShowAddExpFxCo(GameBase.TGrade oldGrade, GameBase.TGrade newGrade)
		{
			// The one-second wait starts the effect after the half-second number animations.
			yield return new WaitForSeconds(1f);

			AudioSourceMgr.instance().playAddExp();
			yield return this._playerInfo.PlayGradeExpAnimation(oldGrade, newGrade);
		}

		protected IEnumerator ShowLevelUpFxCo(GameBase.TGrade newGrade)
		{
			yield return new WaitForSeconds(1f);

			AudioSourceMgr.instance().playUpgrade();
			this._levelUpFx.SetActive(true);
			// The level-up object stays visible for a fixed 1.867 seconds, and the grade display
			// is refreshed only after it hides.
			yield return new WaitForSeconds(1.867f);
			this._levelUpFx.SetActive(false);

			this._playerInfo.UpdateGrade(newGrade);
		}

		protected IEnumerator ShowPaoFxCo()
		{
			yield return null;
			this._paoFlag.SetActive(true);
		}

		protected void UpdatePlayerMoney(MahjongRoomCharacter chr)
		{
			// The target is the balance currently displayed plus the won chips. For example, 1000
			// shown with -200 won animates to 800.
			long formerMoney = this._playerInfo.textMoney.Value;

			long finalMoney = formerMoney + chr.m_WonChip;

			if (chr.isWinner)
			{
				MahjongAudioSourceManager.Instance.ToggleMoneyChangeSfx(_audioSrc, true);
			}

			Utils.PlayNumberAnimation(
				this._playerInfo.textMoney,
				finalMoney,
				null,
				onComplete: () =>
				{
					// This callback switches the sound off whether or not the player won.
					MahjongAudioSourceManager.Instance.ToggleMoneyChangeSfx(_audioSrc, false);
				},
				duration:0.5f);
		}
	}
}
