/*
 * Drives the bid-score board. Show reveals the panel, optionally through the in-animation, and
 * OnShown then marks it shown and plays the score. SetScore stores the score and multiplier and
 * plays them, but only once the board is shown. A score stored earlier is played by OnShown. The
 * first reveal flies the score in through the pop-and-fly effect, while later changes only refresh
 * the text. Show and Hide share _showTween, and StopShowTween kills it without completing, so a
 * new call cancels the pending callback of the previous one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Components.Effects;
using Components.UIAnimation;
using DG.Tweening;
using GameBase;
using UnityEngine.Serialization;
using UnityEngine.Test;
using Components.Attributes;

namespace SDH.View
{
	public class AskScoreBoard: UIBehaviour {
		[SerializeField]
		Text _txtScore;
		[SerializeField]
		Text _txtFlyScore;
        [SerializeField]
        [AllowNone]
        Image _multiplierImage;
		[SerializeField]
		PopAndFlyEffect _flyFx;
		[SerializeField]
		UIAnimationPlaylist _scoreAnims;
		[SerializeField]
		UIAnimationInOutPlaylist _inOutAnims;

        [SerializeField]
        Sprite[] _multiplierSprites;

        PlayerScore _playerScore;
        int _multiplier;
        bool _isShown = false;

        /// <summary>
        /// The in/out playlist's GameObject is the panel that Show and Hide toggle, separate from
        /// this component's own GameObject.
        /// </summary>
        GameObject InOutTarget=> _inOutAnims.gameObject;

        Tween _showTween;

        /// <summary>
        /// Everything starts hidden, so the first PlayScoreAnim finds the score text inactive and
        /// takes the fly-effect path.
        /// </summary>
        protected override void Awake() {
			InOutTarget.SetActive(false);
			_txtScore.gameObject.SetActive(false);
			_txtFlyScore.gameObject.SetActive(false);
            if (_multiplierImage != null)
            {
                _multiplierImage.gameObject.SetActive(false);
            }
		}

		public float Show(bool playAnim) {
			// Already shown with no running tween means there is nothing to do. If a show or hide
			// tween is still running, it is killed and the show starts over.
			if(_isShown && (_showTween == null || !_showTween.IsActive())) {
				return 0f;
			}
			StopShowTween();
			// Cleared until OnShown runs, so a SetScore during the in-animation only stores its
			// values and returns 0.
			_isShown = false;
			gameObject.SetActive(true);
			InOutTarget.SetActive(true);

			if(playAnim) {
                StopShowTween();
				// The playlist's tween is wrapped in a sequence so OnShown fires only when the
				// in-animation finishes. The returned duration lets callers wait for it.
				var w = _inOutAnims.PlayIn();
                _showTween = DOTween
                    .Sequence()
                    .Append(w.tween)
                    .OnComplete(() => {
                        OnShown(true);
                    });

				return w.duration;
			} else {
			InOutTarget.SetActive(true);
				OnShown(false);
				return 0;
			}
		}

        /// <summary>
        /// Must set _isShown before PlayScoreAnim, which returns early on an unshown board.
        /// </summary>
        void OnShown(bool playAnim)
        {
            _isShown = true;
            PlayScoreAnim(playAnim);
        }

		public void Hide(bool playAnim) {
			// Ignored on an inactive or unshown board, so repeated hides are harmless.
			if(!isActiveAndEnabled || !_isShown) {
				return;
			}

			if(playAnim) {
                StopShowTween();
				var w = _inOutAnims.PlayOut();
                // Deactivating the score text here makes the next reveal replay the fly effect.
                _showTween = w.tween.OnComplete(()=> {
                    _isShown = false;
                    InOutTarget.SetActive(false);
                    _txtScore.gameObject.SetActive(false);
                    gameObject.SetActive(false);
                });
			} else {
				_isShown = false;
				InOutTarget.gameObject.SetActive(false);
				_txtScore.gameObject.SetActive(false);
				gameObject.SetActive(false);
			}
		}

        void StopShowTween()
        {
            if (_showTween == null)
            {
                return;
            }
            // Kill(false) skips OnComplete, so a cancelled show never calls OnShown and a
            // cancelled hide never deactivates the object.
            _showTween.Kill(false);
            _showTween = null;
        }

		/// <summary>
		/// Returns only the fly-effect wait. The score and multiplier animations that follow are
		/// not counted, and the result is 0 when the text is already visible.
		/// </summary>
		float PlayScoreAnim(bool playAnim) {
            if (_multiplierImage != null)
            {
                _multiplierImage.gameObject.SetActive(false);
            }
            float showScoreWait = 0f;

			if(!_isShown) {
				return showScoreWait;
			}

			if(playAnim) 
            {
				var seq = DOTween.Sequence();
				// An inactive score text means this is the first reveal since Awake or Hide. The
				// text is switched on only after the fly effect, so the score is not shown twice.
				if(!_txtScore.gameObject.activeSelf) {
					seq.Append(_flyFx.Play(OnFlyStart, null))
					   .AppendCallback(()=> {
						   _txtScore.gameObject.SetActive(true);
					   });
					showScoreWait = _flyFx.TotalDuration;
				}
				seq.AppendCallback(()=>{
					PlayScoreChange(playAnim);
                    PlayMultiplier(playAnim);
                });
			} 
            else 
            {
				_txtScore.gameObject.SetActive(true);
				PlayScoreChange(playAnim);
                PlayMultiplier(playAnim);
            }
            return showScoreWait;
        }

		/// <summary>
		/// Invoked by the fly effect as it starts, so the flying label and the audio line up with
		/// the visual.
		/// </summary>
		void OnFlyStart() {
			_txtFlyScore.text = _playerScore.score.ToString();

			SDHAudioSourceMgr.Instance.PlayAskScore(_playerScore.score, _playerScore.voice);
		}

        void PlayScoreChange(bool playAnim) 
        {
            _txtScore.text = _playerScore.score.ToString();
            _txtScore.gameObject.SetActive(true);
            if (playAnim)
            {
                _scoreAnims.Play();
            }
        }

        void PlayMultiplier(bool playAnim)
        {
            if(_multiplierImage == null)
            {
                return;
            }

            // A multiplier of zero or less hides the image.
            var activeMultiplier = _multiplier > 0;
            _multiplierImage.gameObject.SetActive(activeMultiplier);
            if (!activeMultiplier)
            {
                return;
            }

            // Sprites are indexed from multiplier 1. For example, a multiplier of 2 uses
            // _multiplierSprites[1].
            _multiplierImage.sprite = _multiplierSprites[_multiplier - 1];
            if (playAnim)
            {
                var anim = _multiplierImage.GetComponent<UIAnimationPlaylist>();
                if(anim != null)
                {
                    anim.Play();
                }
            }
        }

		/// <summary>
		/// May be called before Show. The values are kept and played by OnShown.
		/// </summary>
		public float SetScore(PlayerScore ps, int multiplier, bool playAnim) {
			_playerScore = ps;
            _multiplier = multiplier;
			return PlayScoreAnim(playAnim);
		}
	}
}
