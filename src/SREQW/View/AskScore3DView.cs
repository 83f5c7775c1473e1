/*
 * Shows the 3D score-bidding panel for a card game and the buttons inside it. AskScore3DView reads
 * a Model. Temp-hide and reset hide the panel and restore layouts. Any other model rebuilds the
 * panel: one ScoreItem per score step, from MaxScore down to MinScore, laid out in a grid under
 * m_AnchorTrans, plus a pass item, with the scores already taken marked as pressed, and the panel
 * scales in with DOTween. ScoreItem renders one button (label, material, raised or sunk position,
 * level colour) and, when pressed, calls the model's callback with its score only if the button
 * belongs to the local player and is still open.
 */
using Components;
using Components.Attributes;
using Components.CountDown;
using Components.Card.Layout;
using Components.Card;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;

namespace SREQW.View
{
    /// <summary>
    /// Runs in edit mode too, which is why children are removed with DestroyImmediate.
    /// </summary>
    [ExecuteInEditMode()]
    public class AskScore3DView : ModelingViewInTime<AskScore3DView.Model>
    {
        [SerializeField]
        private Transform m_ViewTrans;
        [SerializeField]
        private Transform m_AnchorTrans;

        [SerializeField]
        private ScoreSetting m_ScoreSetting;

        [SerializeField]
        private GameObject _scorePrefab;

        [SerializeField]
        private ScoreItem m_NotAskItem;

        // self hand
        [AllowNone]
        [SerializeField]
        private GroupLinearLayout m_SelfCardLayout;

        [AllowNone]
        [SerializeField]
        private CardArea m_SelfHandCardArea;

        [AllowNone]
        [SerializeField]
        private Transform m_SelfHandTrans;

        [SerializeField]
        private Vector3 m_LayoutInitRowMargin = new Vector3(0, -21, 0.7f);

        [SerializeField]
        private Vector3 m_LayoutTempRowMargin = new Vector3(0, -21, 0.55f);

        [SerializeField]
        private Vector3 m_SelfHandInitPos = new Vector3(0f, 6.8f, -74.3f);

        [SerializeField]
        private Vector3 m_SelfHandTempPos = new Vector3(0f, 6.8f, -81.35f);

        [SerializeField]
        private Vector3 m_ViewHideScale = Vector3.zero;

        [SerializeField]
        private Vector3 m_ViewNormalScale = new Vector3(0.11f, 0.11f, 0.11f);

        [SerializeField]
        private float m_ViewScaleTime = 0.5f;

        [SerializeField]
        private Ease m_ViewToNormalEase;

        [SerializeField]
        private int PassScore = -1;

        [SerializeField]
        private bool changeSelfLayout = true;

        /// <summary>
        /// Looked up from the scene singleton on each access, not cached.
        /// </summary>
        private CountDownLayoutChanger m_countDownLayoutChanger { get { return SingletonSceneMonoBehaviour<CountDownLayoutChanger>.CurrentInstance; } }

        /// <summary>
        /// Filled by CreateScoreModel in creation order, so index 0 holds MaxScore and each later
        /// item is one Interval lower. ShowScorePressedState relies on that order.
        /// </summary>
        private List<ScoreItem> m_ScoreItems = new List<ScoreItem>();

        protected override void UpdateModel(Model model, ref float time)
        {
            // Temp hide resets the count-down layout but leaves the self hand where it is. Only
            // reset restores the initial hand margin and position.
            if (model.isTempHide)
            {
                m_countDownLayoutChanger.Reset();
                // The first child is the panel root, so hiding it keeps this component itself
                // active.
                transform.GetChild(0).gameObject.SetActive(false);
                return;
            }
            else if (model.isReset)
            {
                m_countDownLayoutChanger.Reset();

                // self
                if (changeSelfLayout)
                {
                    m_SelfCardLayout.rowMargin = m_LayoutInitRowMargin;
                    m_SelfHandCardArea.ReSort(true);
                    m_SelfHandTrans.localPosition = m_SelfHandInitPos;
                }

                transform.GetChild(0).gameObject.SetActive(false);
                return;
            }

            // Showing the panel switches the count-down layout to the bid layout and moves the
            // self hand to its temp margin and position. Reset undoes both.
            transform.GetChild(0).gameObject.SetActive(true);

            // 调整布局
            m_countDownLayoutChanger.ApplyAskScoreLayout();

            // self
            if (changeSelfLayout)
            {
                m_SelfCardLayout.rowMargin = m_LayoutTempRowMargin;
                m_SelfHandCardArea.ReSort(true);
                m_SelfHandTrans.localPosition = m_SelfHandTempPos;
            }

            // Old buttons are destroyed before new ones are built, so repeated updates never stack
            // items.
            DestroyAllChildren(m_AnchorTrans);
            CreateScoreModel(model);
            // History replays skip the asking sound.
            if (!model.isHistory)
            {
                SDH.SDHAudioSourceMgr.Instance.PlayAskingScore();
            }
            // The pass button always carries PassScore as its score. When mustAsk is set it
            // renders dark and cannot be pressed, so the player has to bid.
            m_NotAskItem.Show(new ScoreItem.Model
            {
                MustAsk = model.mustAsk,
                Score = this.PassScore,
                IsPass = true,
                Callback = model.onAsk,
                IsSelf = model.isSelf
            });
            // For the local player the pressed cut-off is one step above the highest bid so far:
            // with maxScore 60 and Interval 5, displayScore is 65. For others it is the score they
            // bid.
            int displayScore = 0;
            if (model.isSelf)
            {
                displayScore = model.maxScore + m_ScoreSetting.Interval;
            }
            else
            {
                displayScore = model.askedScore;
            }

            // A negative askedScore means no bid yet. The local player then gets MaxScore +
            // Interval, so no item is pressed and all are open. For others, the fresh unpressed,
            // non-self items from CreateScoreModel are left as they are.
            if (model.askedScore >= 0)
            {
                ShowScorePressedState(displayScore, model.isSelf, model.onAsk);
            }
            else if (model.isSelf)
            {
                ShowScorePressedState(m_ScoreSetting.MaxScore + m_ScoreSetting.Interval, true, model.onAsk);
            }

            PlayViewAnimation(this.m_ViewHideScale, this.m_ViewNormalScale, this.m_ViewToNormalEase, null);
        }

        private void PlayViewAnimation(Vector3 fromScale, Vector3 toScale, Ease changeType, Action callback)
        {
            // Stops every coroutine on this component, so a new update restarts the scale-in from
            // the hide scale instead of running alongside an older one.
            this.StopAllCoroutines();
            this.StartCoroutine(PlayViewAnimationCor(fromScale, toScale, changeType, callback));
        }

        private IEnumerator PlayViewAnimationCor(Vector3 fromScale, Vector3 toScale, Ease changeType, Action callback)
        {
            this.m_ViewTrans.localScale = fromScale;
            Sequence seqAnimation = DOTween.Sequence();
            seqAnimation.Append(this.m_ViewTrans.DOScale(toScale, m_ViewScaleTime).SetEase(changeType));
            // The callback runs only after the whole scale tween has completed.
            yield return seqAnimation.WaitForCompletion();

            if (callback != null)
            {
                callback();
            }
        }

        private void ShowScorePressedState(int askedScore, bool isSelf, Action<int> callback)
        {
            int score = m_ScoreSetting.MaxScore;
            for (int i = 0; i < m_ScoreItems.Count; i++)
            {
                // Items run from MaxScore downward, so every item at or above askedScore is
                // pressed. With MaxScore 80, Interval 5 and askedScore 65, items 80 to 65 are
                // pressed and 60 downward are not.
                bool isPressed = score >= askedScore;
                // MustAsk stays at its default false here, so whether an item can be pressed
                // depends only on IsSelf and IsPressed.
                m_ScoreItems[i].Show(new ScoreItem.Model
                {
                    Score = score,
                    IsPressed = isPressed,
                    IsSelf = isSelf,
                    Callback = callback
                });
                score -= m_ScoreSetting.Interval;
            }
        }

        private void CreateScoreModel(Model model)
        {
            // A missing prefab or setting, or a zero Interval or Column, returns before anything
            // is built. The zero checks also guard the divisions below.
            if (_scorePrefab == null)
            {
                return;
            }
            if (m_ScoreSetting == null)
            {
                return;
            }
            if (m_ScoreSetting.Interval == 0)
            {
                return;
            }
            if (m_ScoreSetting.Column == 0)
            {
                return;
            }

            m_ScoreItems.Clear();

            // Example: MaxScore 80, MinScore 5 and Interval 5 give amount 75 / 5 + 1 = 16, and
            // with Column 4, row is 4. With an amount of 15, the remainder 3 adds one more row, so
            // row is 4 and the last row stops after 3 items.
            int amount = (m_ScoreSetting.MaxScore - m_ScoreSetting.MinScore) / m_ScoreSetting.Interval + 1;
            int row = amount % m_ScoreSetting.Column == 0 ? amount / m_ScoreSetting.Column : amount / m_ScoreSetting.Column + 1;
            int Score = m_ScoreSetting.MaxScore;
            for (int i = 0; i < row; i++)
            {
                for (int j = 0; j < m_ScoreSetting.Column; j++)
                {
                    // Stops filling the last partial row once amount items exist.
                    if (i * m_ScoreSetting.Column + j >= amount)
                    {
                        break;
                    }
                    GameObject go = GameObject.Instantiate(_scorePrefab);
                    go.transform.SetParent(m_AnchorTrans);
                    go.transform.localScale = Vector3.one;
                    go.transform.localEulerAngles = Vector3.zero;
                    // Columns spread along local x, and rows step back along negative z. Space is
                    // scaled by 1/100.
                    go.transform.localPosition = new Vector3(j * m_ScoreSetting.Space.x / 100f, 0, -i * m_ScoreSetting.Space.y / 100f);
                    go.SetActive(true);
                    // Each instance is named after its score.
                    go.name = Score.ToString();
                    // The ScoreItem may sit on a child of the prefab instance, not only on its
                    // root.
                    ScoreItem item = go.GetComponentInChildren<ScoreItem>();
                    item.Show(new ScoreItem.Model
                    {
                        IsPressed = false,
                        IsSelf = false,
                        MustAsk = false,
                        Score = Score
                    });
                    Score -= m_ScoreSetting.Interval;
                    m_ScoreItems.Add(item);
                }
            }

        }

        private void DestroyAllChildren(Transform component)
        {
            // Walks backward because DestroyImmediate removes each child at once, which would
            // shift the indices of the children after it.
            for (int i = this.m_AnchorTrans.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(this.m_AnchorTrans.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Scores run from MaxScore down to MinScore in Interval steps, laid out Column items per
        /// row with Space setting the gap between them.
        /// </summary>
        [Serializable]
        public class ScoreSetting
        {
            public int MaxScore;
            public int MinScore;
            public int Interval;
            public int Column;
            public Vector2 Space;
        }

        /// <summary>
        /// isTempHide is checked before isReset, and with neither set the panel shows. An
        /// askedScore below zero means no bid has been made yet.
        /// </summary>
        [Serializable]
        public class Model
        {
            public bool isTempHide = false;
            public bool isReset = false;
            public bool isFirstAsk = false;
            public bool isSelf = false;
            public int maxScore;
            public int askedScore;
            public bool mustAsk;
            public Action<int> onAsk;
            public bool isHistory;
        }
    }

    public class ScoreItem : MonoBehaviour
    {
        [SerializeField]
        private Text m_Text;

        [SerializeField]
        private Components.UI.TextVerticalGradientColor m_TextColor;

        [SerializeField]
        private MeshRenderer m_MeshRender;

        [SerializeField]
        private Material m_NormalMat;

        [SerializeField]
        private Material m_PressedMat;

        [SerializeField]
        private Transform m_BtnTrans;

        [SerializeField]
        private Vector3 m_NormalPos = Vector3.zero;

        [SerializeField]
        private Vector3 m_PressedPos = new Vector3(0, -0.002f, 0);

        // level color
        [SerializeField]
        private SDH.View.AskedScoreView.LevelConfig[] m_LevelConfigs;

        // dark color
        [SerializeField]
        private SDH.View.AskedScoreView.LevelConfig m_DarkConfig;

        private ScoreItem.Model m_Model;

        private bool canPress = false;

        public void Show(Model model)
        {
            this.m_Model = model;
            // Pass items show a fixed label in place of a number.
            this.m_Text.text = model.IsPass ? "不 叫" : model.Score.ToString();
            // A button is dark when it must be bid on or is already taken. Dark uses the pressed
            // material, the sunk position and the m_DarkConfig colours.
            bool isDark = model.MustAsk || model.IsPressed;
            this.m_MeshRender.sharedMaterial = isDark ? m_PressedMat : m_NormalMat;
            this.m_BtnTrans.localPosition = isDark ? m_PressedPos : m_NormalPos;

            ShowTextColor(isDark, model.Score);

            // Runs last, because it reads the model stored at the top of Show.
            CalculateCanPress();
        }

        private void ShowTextColor(bool isDark, int score)
        {
            if (isDark)
            {
                this.m_TextColor.SetColor(this.m_DarkConfig.topColor, this.m_DarkConfig.bottomColor);
                return;
            }
            SDH.View.AskedScoreView.LevelConfig levelConfig = GetLevel(score);
            this.m_TextColor.SetColor(levelConfig.topColor, levelConfig.bottomColor);
        }

        /// <summary>
        /// Only the local player's buttons can be pressed, and only while neither MustAsk nor
        /// IsPressed is set.
        /// </summary>
        private void CalculateCanPress()
        {
            if (this.m_Model.MustAsk)
            {
                canPress = false;
                return;
            }
            if (this.m_Model.IsSelf)
            {
                canPress = !this.m_Model.IsPressed;
                return;
            }
            canPress = false;
        }

        public void OnPress()
        {
            // A press also does nothing when no callback was supplied, as with the freshly built
            // items.
            if (canPress && m_Model.Callback != null)
            {
                this.m_Model.Callback(this.m_Model.Score);
            }
        }

        /// <summary>
        /// Returns the first entry, in array order, whose MinScore is at or below score, and falls
        /// back to entry 0 when none matches. With MinScores ordered 80, 60, 0, a score of 70 picks
        /// the 60 entry.
        /// </summary>
        private SDH.View.AskedScoreView.LevelConfig GetLevel(int score)
        {
            for (int i = 0; i < this.m_LevelConfigs.Length; i++)
            {
                if (this.m_LevelConfigs[i].MinScore <= score)
                {
                    return this.m_LevelConfigs[i];
                }
            }
            return this.m_LevelConfigs[0];
        }

        public class Model
        {
            public bool IsPressed = false;
            public bool IsSelf = false;
            public Action<int> Callback;
            public bool MustAsk = false;
            public int Score = -5;
            public bool IsPass = false;
        }
    }
}
