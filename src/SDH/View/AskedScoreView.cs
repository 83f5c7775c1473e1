/*
 * Shows each seat's bid as a bubble and a score label. The seat is mapped to a view slot, and the
 * label's font size and gradient are styled by a score level. A reset model hides the whole panel,
 * the bubbles and the background markers. A live bid also shows the bubble and background and
 * plays the bid audio. A history bid only writes the label text.
 */
using System;
using Common;


using PokerGames.SDH.Room.View;
using Components.Attributes;

namespace SDH.View
{
    using GameBase;
    using DG.Tweening;
    using Components;
    using Components.UI;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Test;
    using ExtUI.Animations;
    using SDH.Scoring;

    public class AskedScoreView : ModelingViewInTime<AskedScoreView.Model>
    {
        const string PassText = "不叫";

        [SerializeField]
        BubbleViewHub bubble;
        [SerializeField] 
        GameObject[] scoreBgs;
        /// <summary>
        /// Score value that means the player passed. It is rendered as the PassText label.
        /// </summary>
        [SerializeField]
        int _passScore;

        [Header("等级配置，按MinScore降序排列")]
        [SerializeField]
        LevelConfig[] levelConfigs;

        [Serializable]
        public struct LevelConfig
        {
            public int MinScore;
            public int fontSize;
            public Color topColor;
            public Color bottomColor;
        }

        [Serializable]
        public struct Model
        {
            public bool reset;
            public int seat;
            public PlayerScore askedScore;
            public bool isHistory;
        }

        [SerializeField]
        Text[] scoreTexts;

        [SerializeField]
        [AllowNone]
        AngleIndexMapper indexMapper;
        

        int[] _prevAskedScores;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            if (model.reset)
            {
                // The first child is the container for the whole panel. It is reactivated by any
                // non-reset model.
                transform.GetChild(0).gameObject.SetActive(false);
                bubble.HideAll(-1f);
                foreach (var bg in scoreBgs)
                {
                    bg.SetActive(false);
                }
                return;
            }
            transform.GetChild(0).gameObject.SetActive(true);

            // The seat is mapped to a view slot when a mapper is set, and is used unchanged
            // otherwise.
            var index = MapIndex(model.seat);

            if (model.isHistory)
            {
                scoreTexts[index].text = score2text(model.askedScore.score);
            }
            else
            {
                UpdateAskedScores(index, model.askedScore);
            }
            
            // Applied in both the history and the live path, so labels get the same style either
            // way.
            ApplyLevel(scoreTexts[index], GetLevel(model.askedScore.score));
        }

        void ApplyLevel(Text text, LevelConfig config)
        {
            text.fontSize = config.fontSize;
            var gradColor = text.GetComponent<TextVerticalGradientColor>();
            if(gradColor != null)
            {
                gradColor.colorTop = config.topColor;
                gradColor.colorBottom = config.bottomColor;
            }
        }

        void UpdateAskedScores(int index, PlayerScore askedScore)
        {
            var isPass = askedScore.score == _passScore;
            // Negative scores hide the bubble and background unless the score equals the pass
            // value.
            var isShown = askedScore.score >= 0 || isPass;

            var askedScoreBubbleText = score2text(askedScore.score);
            // The bubble gets -1 for a visible bid and 0 otherwise.
            bubble.ShowBubble(index, askedScoreBubbleText, isShown ? -1 : 0);

            // Background markers are optional, and an empty array skips them.
            if (scoreBgs.Length != 0)
            {
                scoreBgs[index].SetActive(isShown);
            }
            SDHAudioSourceMgr.Instance.PlayAskScore(askedScore.score, askedScore.voice);
        }

        /// <summary>
        /// Returns the first entry whose MinScore is at or below the score, which relies on the
        /// descending order. For example, with MinScore 80, 60 and 0, a score of 65 gets the second
        /// entry. A score below every MinScore falls back to the first entry.
        /// </summary>
        LevelConfig GetLevel(int score)
        {
            for(var i = 0; i < levelConfigs.Length; i++)
            {
                if (levelConfigs[i].MinScore <= score)
                {
                    return levelConfigs[i];
                }
            }

            return levelConfigs[0];
        }

        /// <summary>
        /// A pass becomes the fixed pass label. Any other score is written as the number with a
        /// unit suffix.
        /// </summary>
        string score2text(int score)
        {
            if (score == _passScore)
            {
                return PassText;
            }
            else
            {
                return $"{score}分";
            }
        }

        int MapIndex(int index)
        {
            return indexMapper == null ? index : indexMapper[index];
        }
    }

}
