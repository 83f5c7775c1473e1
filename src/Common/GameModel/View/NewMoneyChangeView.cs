/*
 * Money settlement for the shared player-info layout. One DOTween sequence, id'd by this view,
 * plays coin effects from losers to winners, counts the delta texts, removes the effects, then
 * moves the delta texts into the money texts. Its kill callback settles totals and calls
 * onComplete. Init must have filled the delta texts before any update, and the money texts come
 * from PlayerViewHub.Instance.
 */
using System;
using System.Collections.Generic;
using Components;
using Components.PlayerInfo;
using Components.UI;
using Game.Scripts.Helper;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Common.GameModel.View
{
    public class NewMoneyChangeView : ModelingViewInTime<MoneyChangeModel>, IPlayerInfoSubView
    {
        /// <summary>
        /// Durations for each stage of the sequence; tDelay - tWuXingDelta is the pause before the
        /// effects are removed.
        /// </summary>
        [SerializeField]
        private float tWuXingDelta = 0.5f,
            tFly = 0.5f,
            tDelay = 0.5f,
            tAddMoney = 0.5f;

        [SerializeField]
        private Color cWuXingDeltaWin,
            cWuXingDeltaLose;

        [SerializeField]
        private GameObject prefFly;

        [Header("人物信息归一化的初始化：")]
        [SerializeField]
        private string viewPath = "txtMoneyDelta";
        private PlayerViewHub playerViewHub { get { return PlayerViewHub.Instance; } }

        /// <summary>
        /// Per-seat delta texts found by Init, indexed by the same index the changes use.
        /// </summary>
        private Text[] txtDeltaList;

        /// <summary>
        /// Takes child i of trans as seat i and finds viewPath under it; a missing child, path or
        /// Text makes this throw.
        /// </summary>
        public void Init(Transform trans, int playerCount)
        {
            txtDeltaList = new Text[playerCount];
            for (int i = 0; i < playerCount; ++i)
            {
                txtDeltaList[i] = trans.GetChild(i).Find(viewPath).GetComponent<Text>();
            }

        }







        protected override void UpdateModel(MoneyChangeModel model, ref float timeTaken)
        {

            var changes = model.changes;
            // Money texts are read from the hub's panels on every update, in panel order.
            var txtMoneyList = Array.ConvertAll(playerViewHub.panels, p => p.txtWuXing);

            // Killing by this view's id first stops an earlier run; its kill callback then settles
            // that run's totals before the new sequence is built.
            DOTween.Kill(this);
            var seq = DOTween.Sequence().SetId(this);

            // 设置好 要跑的路线
            var oldPos = Array.ConvertAll(txtDeltaList, txt => txt.transform.position);

            
            // 金币区
            List<GameObject> flyObjs = new List<GameObject>();

            // Stages append in order, and timeTaken adds each duration; with defaults and both
            // winners and losers that is 0.5 + 0.5 + 0 + 0.5 = 1.5 seconds, or 1.0 without coin
            // effects.
            timeTaken += PlayFlyMoney(seq, model, flyObjs);
            timeTaken += PlayDeltaMoney(seq, model);

            seq.AppendInterval(tDelay - tWuXingDelta); // 给飞特效也留个时间
            seq.AppendCallback(() =>
            {
                // Removes the coin effects once the delta count and the pause have passed.
                flyObjs.ForEach(Destroy);
            });
            timeTaken += tDelay - tWuXingDelta;




            timeTaken += PlayeAddMoney(seq, model, txtMoneyList);
            // The kill callback restores and hides every delta text, adds each delta to its money
            // text and then calls onComplete; already-destroyed effects are skipped by the null
            // check.
            seq.OnKill(() =>
            {
                flyObjs.ForEach(f => { if (f != null) Destroy(f); });
                for (int i = 0; i < changes.Length; i++)
                {
                    var index = changes[i].index;
                    txtDeltaList[index].transform.position = oldPos[index];
                    txtDeltaList[index].gameObject.SetActive(false);
                    txtMoneyList[index].AddNumber(changes[i].delta);
                }

                if (model.onComplete != null)
                {
                    model.onComplete();
                }
            });
        }

        /// <summary>
        /// 涨跌的图片飞出来
        /// </summary>
        private float PlayDeltaMoney(Sequence seq, MoneyChangeModel model)
        {
            var changes = model.changes;
            // The interval is the anchor that the following Joins attach to, so all counters run
            // together for tWuXingDelta.
            seq.AppendInterval(tWuXingDelta);

            for (int i = 0; i < changes.Length; i++)
            {
                var delta = changes[i].delta;
                var index = changes[i].index;
                var txtDelta = txtDeltaList[index];

                // Only positive deltas take the win colour; 0 uses the lose colour.
                txtDelta.color = (delta > 0) ? cWuXingDeltaWin : cWuXingDeltaLose;
                seq.Join(DOTween.To(f => { txtDelta.text = DeltaText((long) f); }, 0, delta, tWuXingDelta).OnStart(() =>
                {
                    // The scale is reset because an earlier run shrank the text to 0.
                    txtDelta.transform.localScale = Vector3.one;
                    txtDelta.gameObject.SetActive(true);
                }));
            }

            return tWuXingDelta;
        }

        /// <summary>
        /// 这个时间之后涨跌就会向下面的涨跌标记首次
        /// </summary>
        private float PlayFlyMoney(Sequence seq, MoneyChangeModel model, List<GameObject> flyObjs)
        {
            var changes = model.changes;
            // Zero deltas are neither winners nor losers; effects need at least one of each.
            var costers = Array.FindAll(changes, d => d.delta < 0);
            var winners = Array.FindAll(changes, d => d.delta > 0);

            if (costers.Length != 0 && winners.Length != 0)
            {
                if (model.onStartFlyHeart != null)
                {
                    // Added as a callback, so onStartFlyHeart fires when the sequence reaches this
                    // point rather than when it is built.
                    seq.AppendCallback(() => { model.onStartFlyHeart(); });
                }

                seq.AppendInterval(tFly);

                for (int i = 0; i < winners.Length; i++)
                {
                    for (int j = 0; j < costers.Length; j++)
                    {
                        // Effects go from the loser's delta text to the winner's delta text, one
                        // per pair.
                        var txtCosterPos = txtDeltaList[costers[j].index].transform.position;
                        var txtWinnerPos = txtDeltaList[winners[i].index].transform.position;

                        // Each effect is created hidden under the hub, shown when its move starts,
                        // and kept in flyObjs for later removal.
                        var fly = Instantiate(prefFly, playerViewHub.transform, false);
                        fly.SetActive(false);
                        fly.transform.position = txtCosterPos;
                        flyObjs.Add(fly);
                        seq.Join(fly.transform.DOMove(txtWinnerPos, tFly)
                            .OnStart(() => fly.SetActive(true)));
                    }
                }

                // Returns tFly when effects were added and 0 otherwise, so the caller's time
                // matches what was appended.
                return tFly;
            }
            return 0;
        }

        private float PlayeAddMoney(Sequence seq, MoneyChangeModel model, Text[] txtMoneyList)
        {
            var changes = model.changes;

            // All delta texts move to their money texts and shrink to 0 together over tAddMoney.
            seq.AppendInterval(tAddMoney);
            foreach (var change in changes)
            {
                var txtDelta = txtDeltaList[change.index];
                var txtMoney = txtMoneyList[change.index];

                seq
                    .Join(txtDelta.transform.DOMove(txtMoney.transform.position, tAddMoney))
                    .Join(txtDelta.transform.DOScale(0, tAddMoney));
            }

            return tAddMoney;
        }

        /// <summary>
        /// A minus sign comes from the number itself; zero and positive values get "+", e.g. 0
        /// gives "+0".
        /// </summary>
        private string DeltaText(long m)
        {
            return m < 0 ? m.ToString() : "+" + m;
        }
    }
}
