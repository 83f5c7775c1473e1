/*
 * Shows the score taken as a rank-styled number. When animation is allowed, it chains a DOTween
 * sequence chosen by rank: a score cross-fade, a board highlight, ring and dragon effects, a stamp
 * and early-game-over banners. UpdateView is the common entry point for both model overloads: it
 * shows the board if hidden and builds a fresh score text from the hidden prefab. It then either
 * animates the swap or replaces the old text at once. _currentScoreText is swapped as soon as a
 * new text exists, and the ring effect relies on this when it positions itself. Each public method
 * returns the time in seconds its animations take.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Components.Attributes;
using Components.UIAnimation;
using Components.UI;

using DG.Tweening;

namespace SDH.View
{
    [PrettyLog.Provider("SDH", "got score board", "red", "green")]
    public class GotScoreBoard : UIBehaviour
    {
        [SerializeField]
        Text _txtGotScorePrefab;
        [SerializeField]
        UIAnimationInOutPlaylist _showAnims;
        [SerializeField]
        UIAnimationPlaylist _ringAnims;
        [AllowNone, SerializeField]
        UIAnimationPlaylist _dragonAnims;
        [AllowNone, SerializeField]
        GameObject _stampAnims;
        [AllowNone, SerializeField]
        UIAnimationPlaylist _earlyGameOverImageAnims;
        [AllowNone, SerializeField]
        UIAnimationPlaylist _earlyGameOverTextAnims;
        [SerializeField]
        RankTextStyle[] _rankStyles;

        /// <summary>
        /// The score text now on screen; every UpdateView call with a non-negative score replaces
        /// it.
        /// </summary>
        UIAnimationInOutPlaylist _currentScoreText;

        /// <summary>
        /// The object that is shown and hidden as the board: the show-animation playlist's object
        /// when one is assigned, otherwise this component's own object.
        /// </summary>
        GameObject view
        {
            get
            {
                if (_showAnims != null)
                    return _showAnims.gameObject;

                return gameObject;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // The prefab stays in the scene as a hidden template; MakeScoreText clones it and
            // copies its anchored position.
            _txtGotScorePrefab.text = "0";
            _txtGotScorePrefab.gameObject.SetActive(false);
            _ringAnims.gameObject.SetActive(false);
            if (_dragonAnims != null)
            {
                _dragonAnims.gameObject.SetActive(false);
            }
            if (_stampAnims != null)
            {
                _stampAnims.gameObject.SetActive(false);
            }
            view.SetActive(false);
        }

        public float Show(bool playAnim)
        {
            view.SetActive(true);
            if (playAnim && _showAnims != null)
            {
                // Returns the fade-in length so that UpdateView can delay the rest of its sequence
                // until the board is visible.
                return _showAnims.PlayIn().duration;
            }
            return 0;
        }

        public float Hide(bool playAnim)
        {
            // The stamp and early-game-over banners are switched off at once, even while the board
            // itself may still be fading out.
            if (_stampAnims != null)
            {
                _stampAnims.gameObject.SetActive(false);
            }
            if (_earlyGameOverImageAnims != null)
            {
                _earlyGameOverImageAnims.gameObject.SetActive(false);
            }
            if (_earlyGameOverTextAnims != null)
            {
                _earlyGameOverTextAnims.gameObject.SetActive(false);
            }
            if (playAnim && _showAnims != null)
            {
                var result = _showAnims.PlayOut();
                // The board is deactivated only after the fade-out completes, so it stays visible
                // for the whole animation.
                result.tween.OnComplete(() => view.SetActive(false));
                return result.duration;
            }
            view.SetActive(false);
            return 0;
        }

        public float UpdateModel(ScoreView.GotScoreModel model)
        {
            // A history model disables animation, so replayed updates jump straight to their final
            // state.
            return UpdateView(
                model.score, model.rank, 
                model.isRankChanged, model.isEarlyGameOver, !model.isHistory);
        }

        public float UpdateModel(GotScoreView.Model model)
        {
            return UpdateView(
                model.score, model.rank, 
                model.isRankChanged, model.isEarlyGameOver, !model.isHistory);
        }

        public float UpdateView(
            int score, ScoreRank rank, bool isRankChanged, 
            bool isEarlyGameOver, bool playAnim)
        {
            // A negative score means there is nothing to show, so the board is hidden instead.
            if (score < 0)
            {
                return Hide(playAnim);
            }

            float showTime = 0;
            if (!view.activeSelf)
            {
                showTime = Show(playAnim);
            }

            var newScoreText = MakeScoreText(score, rank);
            float elapsedTime = 0;
            if (playAnim)
            {
                Sequence s = DOTween.Sequence();
                // The whole sequence waits for the board's own fade-in, or starts at once if the
                // board was already visible.
                s.SetDelay(showTime);
                elapsedTime += PlayFadeScores(s, newScoreText);
                // These comparisons depend on the declaration order of ScoreRank. The rank-up
                // sound plays only when the rank is at least PlayerWin1 and has changed.
                if (rank >= ScoreRank.PlayerWin1 && isRankChanged)
                {
                    SDHAudioSourceMgr.Instance.PlayRankUp();
                }
                bool rankUp = false;
                // The ring and dragon are activated here, before PlayViewHighlightAnims collects
                // playlists, because that method plays only active ones.
                if (rank >= ScoreRank.PlayerWin1)
                {
                    rankUp = true;
                    PrettyLog.Log("rank > playerWin1");
                    _ringAnims.gameObject.SetActive(true);
                    if (rank >= ScoreRank.PlayerWin2)
                    {
                        PrettyLog.Log("rank > playerWin2");
                        if (_dragonAnims != null)
                        {
                            _dragonAnims.gameObject.SetActive(true);
                        }
                    }
                }
                s.Append(PlayViewHighlightAnims(rankUp));
                if (rank >= ScoreRank.PlayerWin3 && isRankChanged)
                {
                    PrettyLog.Log("rank > playerWin3 and isChanged");
                    elapsedTime += PlayStampAffix(s);
                }
                if (isEarlyGameOver)
                {
                    PrettyLog.Log("earlyOver");
                    elapsedTime += PlayEarlyGameOver(s);
                }
            }
            else
            {
                // Without animation, the previous text is destroyed at once and the new one is
                // shown in its place.
                if (_currentScoreText != null)
                {
                    Destroy(_currentScoreText.gameObject);
                }
                _currentScoreText = newScoreText;
                _currentScoreText.gameObject.SetActive(true);
            }
            // The total counts the show, score-fade and early-game-over times; the stamp and
            // highlight animations add nothing to it.
            return showTime + elapsedTime;
        }

        float PlayFadeScores(Sequence tween, UIAnimationInOutPlaylist newScoreText)
        {
            PrettyLog.Log("play fade scores");
            UIAnimationInOutPlaylist old = null;
            if (_currentScoreText != null)
            {
                old = _currentScoreText;
            }
            float oldLife = 0;
            // The new text becomes current before any tween runs, so SetRingAnim later reads the
            // position of the new text.
            _currentScoreText = newScoreText;
            tween.AppendCallback(() => SDHAudioSourceMgr.Instance.PlayGotScore());
            var newScoreResult = newScoreText.PlayIn();
            float newScoreLife = newScoreResult.duration;
            // The new text fades in after the sound callback. The old text's fade-out is joined to
            // run alongside it, and the old object is destroyed when its tween is killed.
            tween.Append(newScoreResult.tween);
            if (old != null)
            {
                var oldScoreResult = old.PlayOut();
                oldLife = oldScoreResult.duration;
                tween.Join(oldScoreResult.tween.OnKill(() => Destroy(old.gameObject)));
            }
            // Both fades run in parallel, so the longer of the two is the elapsed time.
            return Mathf.Max(newScoreLife, oldLife);
        }

        Tween PlayViewHighlightAnims(bool zoomView)
        {
            PrettyLog.Log("play board flash");
            Sequence s = DOTween.Sequence();
            // Collects every playlist under the board. Only those active at this moment are
            // started, and all of them are joined to run together.
            var allplaylist =
                view.transform.GetComponentsInAllChildren<UIAnimationPlaylist>(zoomView);
            foreach (var pl in allplaylist)
            {
                if (pl.gameObject.activeSelf)
                {
                    var t = pl.Play().tween;
                    if (pl == _ringAnims)
                    {
                        SetRingAnim(t);
                    }
                    s.Join(t);
                }
            }
            return s;
        }

        Tween SetRingAnim(Tween ringAnim)
        {
            PrettyLog.Log("play ring fx");
            return ringAnim
                .OnStart(delegate
                {
                    // The position is computed when the ring starts, from whichever score text is
                    // current then; the ring hides itself when it completes.
                    var pos = (_currentScoreText.transform as RectTransform)
                        .CalcAnchoredPosOfRectTransform(_ringAnims.rectTransform);
                    _ringAnims.rectTransform.anchoredPosition = pos;
                })
                .OnComplete(() => _ringAnims.gameObject.SetActive(false));
        }

        float PlayStampAffix(Sequence tween)
        {
            PrettyLog.Log("play affix stamp");
            if (_stampAnims == null)
                return 0f;

            // The stamp only appears at its point in the sequence and adds no time.
            tween.AppendCallback(() => _stampAnims.gameObject.SetActive(true));
            return 0f;
        }

        float PlayEarlyGameOver(Sequence tween)
        {
            PrettyLog.Log("play early game over");
            float earltGameOverImageLife = 0;
            float earlyGameOverTextLife = 0;
            Func<AnimResult> imagePlayer = 
                () => _earlyGameOverImageAnims.Play();
            Func<AnimResult> textPlayer =
                () => _earlyGameOverTextAnims.Play();
            if (_earlyGameOverImageAnims != null)
            {
                _earlyGameOverImageAnims.gameObject.SetActive(true);
                var imageResult = imagePlayer();
                earltGameOverImageLife = imageResult.duration;
                // The image follows whatever is already in the sequence, and the text is joined to
                // it, so both banners play together. The result is the longer of the two
                // durations.
                tween.Append(imageResult.tween);
            }
            if (_earlyGameOverTextAnims != null)
            {
                _earlyGameOverTextAnims.gameObject.SetActive(true);
                var textResult = textPlayer();
                earlyGameOverTextLife = textResult.duration;
                tween.Join(textResult.tween);
            }
            return Mathf.Max(earltGameOverImageLife, earlyGameOverTextLife);
        }

        UIAnimationInOutPlaylist MakeScoreText(int score, ScoreRank rank)
        {
            // The clone must be activated because the template has been inactive since Awake.
            var t = Instantiate(_txtGotScorePrefab);
            t.gameObject.SetActive(true);
            t.transform.SetParent(view.transform, false);
            t.rectTransform.anchoredPosition =
                _txtGotScorePrefab.rectTransform.anchoredPosition;
            t.text = score.ToString();
            SetRankStyle(rank, t);

            // The prefab must carry a UIAnimationInOutPlaylist, whose animations are initialised
            // here before PlayIn is called on them.
            var uat = t.GetComponent<UIAnimationInOutPlaylist>();
            uat.InitializeAnimations();
            return uat;
        }

        RankTextStyle FindRankStyle(ScoreRank rank)
        {
            // Returns the first style whose rank matches, or null when none is configured.
            return _rankStyles.FirstOrDefault(rc => rc.rank == rank);
        }

        void SetRankStyle(ScoreRank rank, Text text)
        {
            var style = FindRankStyle(rank);
            // Without a style, the error is logged and the text keeps the prefab's colour and
            // size.
            if (style == null)
            {
                PrettyLog.Error("没有为分数档位'{0}'设置样式", rank);
                return;
            }
            var twc = text.GetComponent<TextVerticalGradient3Color>();
            if (twc != null)
            {
                twc.colorTop = style.color1;
                twc.colorCenter = style.color2;
                twc.colorBottom = style.color3;
                // Marking the vertices dirty makes the text mesh rebuild with the new gradient
                // colours. Without the gradient component, only the middle colour is applied.
                text.SetVerticesDirty();
            }
            else
            {
                text.color = style.color2;
            }

            text.fontSize = style.fontSize;
        }

        [ContextMenu("Past rank styles")]
        public void PasteRankColors()
        {
            // Editor helper: the clipboard text is split on semicolons, empty pieces are dropped
            // and each piece is deserialised. Pieces that yield null are skipped, and the result
            // replaces the whole style array.
            string t = GUIUtility.systemCopyBuffer;
            if (string.IsNullOrEmpty(t)) return;
            string[] lines =
                t.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (lines == null || lines.Length == 0) return;

            var labels = new List<RankTextStyle>();
            foreach (var str in lines)
            {
                var label = RankTextStyle.Deserialize(str);
                if (label != null) labels.Add(label);
            }
            _rankStyles = labels.ToArray();
        }
    }
}
