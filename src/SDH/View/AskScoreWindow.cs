/*
 * Builds the grid of buttons used to ask a score, from the highest allowed score down to the
 * lowest. InitScoreButtons destroys any earlier buttons and creates one per score, picking each
 * button's prefab by its position. UpdateScoreButtonStates then stores the ask callback, enables
 * only the buttons whose score does not exceed the given maximum, and disables the pass button
 * when asking is mandatory. A click on a button passes through OnScoreButtonClick and AskScore to
 * that stored callback.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Components.Layout.Responsive;

namespace SDH.View
{
    [PrettyLog.Provider("SDHView", "ask window", "red", "blue")]
    public class AskScoreWindow : MonoBehaviour
    {
        [Serializable]
        public struct ScoreSetting
        {
            public int minScore;
            public int maxScore;
            public int scoreInterval;

            /// <summary>
            /// Number of values Scores yields. For min 5, max 20 and interval 10 it is 15 / 10 + 1
            /// = 2, which matches the yielded 20 and 10.
            /// </summary>
            public int Count
            {
                get { return (maxScore - minScore) / scoreInterval + 1; }
            }

            public IEnumerable<int> Scores
            {
                get
                {
                    // Counts down from maxScore, so index 0 (the first button) gets the highest
                    // score.
                    for (int s = maxScore; s >= minScore; s -= scoreInterval)
                        yield return s;
                }
            }
        }

        [SerializeField]
        AskScoreButton _scoreButtonPrefab;
        [SerializeField]
        AskScoreButton[] _scoreButtonPrefabs;
        /// <summary>
        /// Indexed in step with _scoreButtonPrefabs: entry i is the lowest button index that uses
        /// prefab i, so this array needs at least as many entries.
        /// </summary>
        [SerializeField]
        int[] _minIdxOfPrefs;
        [SerializeField]
        Button _passButton;
        [SerializeField]
        ResponsiveGrid _grid;

        public ScoreSetting scoreSetting;

        AskScoreButton[] _scoreButtons;
        Action<int> _onAsk;

        void DestroyScoreButtons()
        {
            if (_scoreButtons == null) return;

            foreach (var button in _scoreButtons)
            {
                Destroy(button.gameObject);
            }
            _scoreButtons = null;
        }

        public void InitScoreButtons()
        {
            DestroyScoreButtons();

            _scoreButtons = new AskScoreButton[scoreSetting.Count];

            // The grid is laid out before Dimensions.columns is read, so the row and column split
            // below uses the column count this call leaves. With 4 columns, index 5 lands in row
            // 1, column 1.
            _grid.Layout(true);

            int idx = 0;
            foreach (var score in scoreSetting.Scores)
            {
                var row = idx / _grid.Dimensions.columns;
                var col = idx % _grid.Dimensions.columns;
                var button = MakeScoreButton(idx, score, row, col);
                _scoreButtons[idx] = button;
                ++idx;
            }
        }

        AskScoreButton MakeScoreButton(int index, int score, int row, int col)
        {
            AskScoreButton prefab = _scoreButtonPrefab;
            // Scans from the last prefab back and takes the first one whose threshold the index
            // reaches. With thresholds {0, 3}, indices 0 to 2 use prefab 0 and indices from 3 on
            // use prefab 1. If no threshold is reached, the single _scoreButtonPrefab is used.
            for (int i = _scoreButtonPrefabs.Length - 1; i >= 0; --i)
            {
                if (index >= _minIdxOfPrefs[i])
                {
                    prefab = _scoreButtonPrefabs[i];
                    break;
                }
            }
            var button = Instantiate(prefab);
            button.Init(score, row, col, OnScoreButtonClick);
            // worldPositionStays is false, so the prefab's local layout values are kept under the
            // grid.
            button.transform.SetParent(_grid.transform, false);
            return button;
        }

        public void OnScoreButtonClick(int score)
        {
            AskScore(score);
        }

        void AskScore(int score)
        {
            // Clicks that arrive before UpdateScoreButtonStates has supplied a callback are
            // dropped.
            if (_onAsk != null)
            {
                _onAsk(score);
            }
        }

        public void UpdateScoreButtonStates(
            int maxScore, bool mustAsk, Action<int> onAskCallback)
        {
            // Buttons are built on the first update if InitScoreButtons has not been called yet.
            if (_scoreButtons == null) InitScoreButtons();

            PrettyLog.Log("update score button. max {0} must? {1}", maxScore, mustAsk);

            _onAsk = onAskCallback;
            foreach (var button in _scoreButtons)
            {
                button.CanAsk = button.Score <= maxScore;
            }
            if (_passButton != null)
            {
                _passButton.interactable = !mustAsk;
            }
        }

        void OnEnable()
        {
            PrettyLog.Log("enable");
        }

        void OnDisable()
        {
            PrettyLog.Log("disable");
        }
    }
}
