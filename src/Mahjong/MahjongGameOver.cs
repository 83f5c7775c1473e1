/*
 * Shows the game-over effect when a GameOverModel arrives and reports through timeTaken how long
 * the effect lasts. A draw fades a full-screen overlay in and out and plays the draw sounds. A
 * self-seat win shows the win animator for winAnimDuration. A win by another seat shows nothing
 * and reports 0.
 */
using Components.Audio;
using GameBase;
using Components.Attributes;
using Common;
using Mahjong.Model;
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace Mahjong
{
    public class MahjongGameOver : Components.ModelingViewInTime<GameOverModel>
    {
        public float winAnimDuration = 6.0f;
        public float drawAnimDuration = 4.0f;

        [SerializeField]protected Animator _winScreenFx;
        [SerializeField]protected CanvasRenderer _drawScreenFx;

        #region Modeling

        /// <summary>
        /// timeTaken is drawAnimDuration (4 s by default) for a draw, winAnimDuration (6 s) for a
        /// self win, and 0 otherwise. Only the draw path passes model.callback on.
        /// </summary>
        protected override void UpdateModel(GameOverModel model, ref float timeTaken)
        {
            float win = 0.0f;
            if (model.isDrawGame)
            {
                PlayDraw(model.callback);
                win = drawAnimDuration;
            }
            else if (model.winnerWind == TSeatType.e_SeatSelf)
            {
                StartCoroutine(PlayWinCo());
                win = winAnimDuration;
            }
            timeTaken = win;
        }

        #endregion

        #region UI

        public void Reset()
        {
            _winScreenFx.gameObject.SetActive(false);
            _drawScreenFx.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the win effect, plays the dragon sound, and hides the effect again after
        /// winAnimDuration seconds.
        /// </summary>
        public IEnumerator PlayWinCo()
        {
            _winScreenFx.gameObject.SetActive(true);
            MahjongAudioSourceManager.Instance.PlayDragonSfx();
            yield return new WaitForSeconds(winAnimDuration);
            _winScreenFx.gameObject.SetActive(false);
        }

        public void PlayDraw(Action onComplete)
        {
            _drawScreenFx.gameObject.SetActive(true);
            // Alpha is set to 0 first, so the fade starts from invisible. The sequence is a 0.5 s
            // fade in, a drawAnimDuration hold and a 0.5 s fade out, which comes to 5 s with the
            // defaults.
            _drawScreenFx.SetAlpha(0.0f);
            DOTween.Sequence()
                .Append(DOTween.To(() => _drawScreenFx.GetAlpha(), a => _drawScreenFx.SetAlpha(a), 1.0f, 0.5f))
                .AppendInterval(drawAnimDuration)
                .Append(DOTween.To(() => _drawScreenFx.GetAlpha(), a => _drawScreenFx.SetAlpha(a), 0.0f, 0.5f))
                .OnComplete(() =>
                {
                    _drawScreenFx.gameObject.SetActive(false);
                    // Called after the overlay is hidden; a null callback is skipped.
                    onComplete?.Invoke();
                });
            // Both sounds start at once, together with the fade in.
            MahjongAudioSourceManager.Instance.PlayHuangZhuangSfx();
            MahjongAudioSourceManager.Instance.PlayHuangZhuangVocal();
        }
        #endregion
    }

}
