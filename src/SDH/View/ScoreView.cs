/*
 * Drives the score-asking and got-score parts of the table from one model that may carry either
 * part or both. The ask part toggles the ask window, the final-score board and a shared board fade
 * by phase, and rebuilds the score buttons on the player's own turn. It also shows a bubble and
 * plays a voice for each slot whose asked score changed since the last update. The got-score part
 * goes to GotScoreBoard. Both parts run together, and the longer of their times is reported.
 * _prevAskedScores and _isBoardShown carry state between updates, so bubbles and fades fire only
 * on change.
 */
using System;
using UnityEngine;

using Cheers;
using Components;
using Components.UI;
using Components.UIAnimation;

using DG.Tweening;

namespace SDH.View
{
    [PrettyLog.Provider("SDH", "score view", "red", "white")]
    public class ScoreView : ModelingViewInTime<ScoreView.Model>
    {
        [Serializable, GameBase.EventQueueMessage("", "game.sdh.view")]
        public class Model
        {
            public AskScoreModel askScore;
            public GotScoreModel gotScore;

            public Model(AskScoreModel askScore, GotScoreModel gotScore)
            {
                this.askScore = askScore;
                this.gotScore = gotScore;
            }
        }

        [Serializable]
        public class AskScoreModel
        {
            public enum Phase { None, SelfAsk, OtherAsk, AskComplete }
            public Phase phase;

            /// <summary>
            /// One slot per seat, each starting as PlayerScore.Empty.
            /// </summary>
            public PlayerScore[] askedScores = new PlayerScore[]
            {
                PlayerScore.Empty, PlayerScore.Empty, 
                PlayerScore.Empty, PlayerScore.Empty
            };
            public int maxScore;
            public bool mustAsk;
            public PlayerScore finalScore;
            public int multiplier = -1;
            public Action<int> onAsk;
            public bool isHistory;

            /// <summary>
            /// True only when every slot's score is -1.
            /// </summary>
            public bool IsNotAskedYet
            {
                get
                {
                    return Array.TrueForAll(
                        askedScores, s => s.score == -1);
                }
            }
        }

        [Serializable]
        public class GotScoreModel
        {
            public int score;
            public ScoreRank rank;
            public bool isRankChanged;
            public bool isHistory;
            public bool isEarlyGameOver;

            public override string ToString()
            {
                return string.Format(
"[GotScoreModel](History? {4})\nScore: {0}\tRank: {1}\nRankChanged? {2}\tEarlyGameOver? {3}",
                    score, rank, isRankChanged, isEarlyGameOver, 
                    isHistory);
            }
        }
        const string PassText = "不叫";

        [Header("叫分相关设置")]
        [SerializeField] AskScoreWindow _askWindow;
        [SerializeField] AskScoreBoard _askBoard;
        [SerializeField] BubbleViewHub bubble;
        [SerializeField] int _passScore;

        [Header("得分相关设置")]
        [SerializeField] GotScoreBoard _gotBoard;

        [Header("其他设置")]
        [SerializeField] UIAnimationInOutPlaylist _scoreBoardFadeAnim;

        int[] _prevAskedScores;
        bool _isBoardShown;
        Tween _boardFadeTween;

        void Start()
        {
            if (_scoreBoardFadeAnim != null)
            {
                _scoreBoardFadeAnim.gameObject.SetActive(false);
            }
        }

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            // Either part may be null, and a missing part contributes zero time.
            float t1 = 0, t2 = 0;
            if (model.askScore != null)
            {
                t1 = UpdateAskScoreModel(model.askScore);
            }
            if (model.gotScore != null)
            {
                t2 = _gotBoard.UpdateModel(model.gotScore);
            }
            timeTaken = Mathf.Max(t1, t2);
        }

        [TestModel("分数模型")]
        public Model testModel;

        float UpdateAskScoreModel(AskScoreModel model)
        {
            // The asking sound plays while no slot has a score yet, and only in the SelfAsk or
            // OtherAsk phase.
            if (model.IsNotAskedYet && model.phase != AskScoreModel.Phase.None &&
                model.phase != AskScoreModel.Phase.AskComplete)
            {
                SDHAudioSourceMgr.Instance.PlayAskingScore();
            }

            ToggleUIByPhase(model.phase, model.isHistory);
            float t = 0;
            if (model.phase == AskScoreModel.Phase.SelfAsk)
            {
                // The buttons are rebuilt on every SelfAsk update, before their states are set.
                _askWindow.InitScoreButtons();
                _askWindow.UpdateScoreButtonStates(
                    model.maxScore, model.mustAsk,
                    model.onAsk
                );
            }
            else if (model.phase == AskScoreModel.Phase.AskComplete)
            {
                t = _askBoard.SetScore(
                    model.finalScore, model.multiplier,
                    !model.isHistory
                );
            }
            // Bubbles follow the asked scores only during the asking phases. Other phases pass
            // null, which resets every slot to empty.
            if (model.phase == AskScoreModel.Phase.SelfAsk ||
                model.phase == AskScoreModel.Phase.OtherAsk)
            {
                UpdateAskedScores(model.askedScores);
            }
            else
            {
                UpdateAskedScores(null);
            }
            return t;
        }

        void ToggleUIByPhase(
            AskScoreModel.Phase phase, bool isHistory)
        {
            _askWindow.gameObject.SetActive(
                phase == AskScoreModel.Phase.SelfAsk
            );
            if (phase == AskScoreModel.Phase.AskComplete)
            {
                // The shared board fades in only once asking is complete; the final-score board
                // animates unless this is a history replay.
                ToggleScoreBoard(true);
                _askBoard.Show(!isHistory);
            }
            else
            {
                ToggleScoreBoard(false);
                _askBoard.Hide(!isHistory);
            }
        }

        void UpdateAskedScores(
            PlayerScore[] askedScores)
        {
            if (askedScores == null)
            {
                // When the game sign equals this value, there are three slots instead of four.
                if (Common.AppController.GameSign == "3DSREQW")
                {
                    askedScores = new PlayerScore[]{PlayerScore.Empty, 
                        PlayerScore.Empty, PlayerScore.Empty};
                }
                else
                {
                    askedScores = new PlayerScore[]{PlayerScore.Empty, 
                        PlayerScore.Empty, PlayerScore.Empty, PlayerScore.Empty};
                }
            }

            for (int i = 0; i < askedScores.Length; ++i)
            {
                var s = askedScores[i];
                // On the first call, every previous score counts as -1, so only slots that already
                // hold a score show a bubble.
                int p = (_prevAskedScores == null) ?
                    -1 : _prevAskedScores[i];
                if (s.score != p)
                {
                    // Example: previous scores {-1, -1, -1, -1} and new scores {-1, 2, -1, -1}
                    // give one bubble, for slot 1, with the score text. A score equal to
                    // _passScore shows PassText instead.
                    bool isPass = (s.score == _passScore);
                    bool duration = (s.score >= 0 || isPass);

                    var text = isPass ? PassText 
                        : string.Format("{0}分", s.score);
                    // t is -1 for a real score or a pass and 0 otherwise.
                    var t = duration ? -1 : 0;
                    bubble.ShowBubble(i, text, t);
                    SDHAudioSourceMgr.Instance.PlayAskScore(
                        s.score, s.voice
                    );
                }
            }

            // Only the scores are kept, for the next comparison.
            _prevAskedScores =
                System.Array.ConvertAll(askedScores, s => s.score);
        }

        Tween ToggleScoreBoard(bool isShown)
        {
            // Returns null and does nothing when no fade animation is assigned or the board is
            // already in the requested state.
            if (_scoreBoardFadeAnim == null)
                return null;
            if (isShown == _isBoardShown)
                return null;

            _isBoardShown = isShown;
            // A running fade is killed first, so an earlier fade-out's completion cannot
            // deactivate a board that is now fading in.
            if (_boardFadeTween != null)
            {
                _boardFadeTween.Kill();
                _boardFadeTween = null;
            }
            if (isShown)
            {
                _scoreBoardFadeAnim.gameObject.SetActive(true);
                _boardFadeTween = _scoreBoardFadeAnim.PlayIn().tween;
            }
            else
            {
                _boardFadeTween = _scoreBoardFadeAnim.PlayOut().tween
                    .OnComplete(
                        () => _scoreBoardFadeAnim.gameObject.SetActive(false)
                    );
            }
            return _boardFadeTween;
        }
    }
}
