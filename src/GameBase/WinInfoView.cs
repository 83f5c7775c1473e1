/*
 * Shows a round's result for as many players as there are both users and character slots: the tax
 * text, each player's fan, a count-up of the money won, coin effects flying from losers to
 * winners, and the final balances. RefreshModel drives this through coroutines started on this
 * view, and it returns how long the display lasts; UpdateModel passes that back as timeTaken.
 * After the win or lose delay, every registered after-win callback is started as a coroutine with
 * the character slots. Players and slots are paired by index, so users[i], m_characters[i] and
 * posFly[i] refer to the same seat.
 */
using static AvatarShower;
using Components;
using Components.Avatar;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GameBase
{
    /// <summary>
    /// 胡牌展示视图
    /// </summary>
    public class WinInfoView : ModelingViewInTime<WinInfoModel>
    {
        /// <summary>
        /// Duration in seconds of the win count-up; it also divides elapsed time to give the
        /// count-up's progress.
        /// </summary>
        [SerializeField]
        float tFanChange = 0.2f;

        [SerializeField]
        float tMoneyChangeDelay = 0.2f;

        /// <summary>
        /// Used both as each flying effect's tween duration and as the wait before balances are
        /// updated.
        /// </summary>
        [SerializeField]
        float tFlyEffect = 0.8f;

        /// <summary>
        /// Wait before the after-win callbacks when the local player won; tShowLose is used
        /// otherwise.
        /// </summary>
        [SerializeField]
        float tShowWin = 5f;

        [SerializeField]
        float tShowLose = 3f;

        [SerializeField]
        GameObject prefFly;

        [SerializeField]
        Transform[] posFly;

        [SerializeField]
        Text taxText;

        [SerializeField]
        AvatarShowerChr[] m_characters;

        [SerializeField]
        AvatarShower avatarView;

        /// <summary>
        /// paoHu回调Register区
        /// </summary>
        List<AfterWinCallback> _afterWinCallbacks = new List<AfterWinCallback>();

        public Action onClickDressStore
        {
            set { avatarView.OnToDressStoreActionCallback = value; }
        }

        protected override void UpdateModel(WinInfoModel model, ref float timeTaken)
        {
            timeTaken = RefreshModel(model);
        }

        /// <summary>
        /// Pairs a coroutine callback with a wait. The wait only adds to the duration RefreshModel
        /// reports, since AfterAction starts every callback together after the win or lose delay.
        /// </summary>
        public class AfterWinCallback
        {
            public float waitSeconds;
            public CallbackWithAvatars callback;

            public AfterWinCallback(CallbackWithAvatars callback, float waitSeconds)
            {
                this.callback = callback;
                this.waitSeconds = waitSeconds;
            }

            public void Invoke(MonoBehaviour obj, AvatarShowerChr[] characters)
            {
                obj.StartCoroutine(callback.Invoke(characters));
            }
        }

        public delegate IEnumerator CallbackWithAvatars(AvatarShowerChr[] characters);

        public float RefreshModel(WinInfoModel m)
        {
            this.gameObject.SetActive(true);

            taxText.text = "牌局消耗：" + m.tax;

            // Extra users or extra slots are ignored: with 4 users and 3 slots, only the first
            // three are shown.
            int showCount = Mathf.Min(m.users.Length, m_characters.Length);

            for (int i = 0; i < showCount; i++)
            {
                // 实时设置金钱
                if (m.trustOldMoney && m_characters[i].moneyTextCanTrust)
                {
                    // When the shown balance is trusted, it is parsed back into the model so the
                    // final balance builds on what the player already sees; if parsing fails, the
                    // model's money is kept.
                    long original = 0;
                    try
                    {
                        original = long.Parse(m_characters[i].UserMoneyText.text);
                        m.users[i].money = original;
                    }
                    catch
                    {
                    }
                }
                else
                {
                    m_characters[i].UserMoneyText.text = m.users[i].money.ToString();
                }

                m_characters[i].UserFanText.ShowWinMoney(-1, m.users[i].fan);

                // The win text starts at zero and is hidden when the model hides money; the
                // count-up below runs only when money is shown.
                m_characters[i].UserWinText.ShowWinMoney(-1, 0);
                m_characters[i].UserWinText.gameObject.SetActive(!m.hideMoney);
            }

            // 显示金币增长动画
            if (!m.hideMoney)
            {
                // Counts each win up from zero in 0.01 s steps. With tFanChange at 0.2, percent
                // goes 0, 0.05, 0.1 and on, staying below 1, and onDone then writes the exact win
                // before starting the coin flight.
                StartCoroutine(PeriodAction(tFanChange, 0.01f
                    , (t) =>
                    {
                        var percent = t / tFanChange;

                        for (int i = 0; i < showCount; i++)
                        {
                            m_characters[i].UserWinText.ShowWinMoney(-1, (long)(m.users[i].win * percent));
                        }
                    },
                    () =>
                    {
                        for (int i = 0; i < showCount; i++)
                        {
                            m_characters[i].UserWinText.ShowWinMoney(-1, m.users[i].win);
                        }

                        // 显示金币飞行动画
                        StartCoroutine(PlayFlyMoney(m.users));
                    }));
            }

            avatarView.UpdatePlayerInfo(m.users, m.selfWin);

            float delay = m.selfWin ? tShowWin : tShowLose;
            StartCoroutine(AfterAction(delay));

            // The reported duration is the win or lose delay plus the longest registered wait: a
            // won round with waits of 1 and 2.5 seconds reports 5 + 2.5 = 7.5.
            return delay + GetLongestAfterWaitSeconds();
        }

        /// <summary>
        /// Splits seats by the sign of win, with zero counting as a loser. After tMoneyChangeDelay
        /// it plays the flight only if someone won, and finally writes money + win into each
        /// balance text.
        /// </summary>
        IEnumerator PlayFlyMoney(WinInfoModel.User[] users)
        {
            List<int> winner = new List<int>();
            List<int> loser = new List<int>();

            int showCount = Mathf.Min(users.Length, m_characters.Length);

            for (int i = 0; i < showCount; i++)
            {
                (users[i].win > 0 ? winner : loser).Add(i);
            }

            yield return new WaitForSeconds(tMoneyChangeDelay);

            if (winner.Count > 0)
            {
                // 输出飞行特效
                yield return new WaitForSeconds(ShowFlyEffect(winner, loser));
            }

            // 设置余额
            for (int i = 0; i < showCount; i++)
            {
                m_characters[i].UserMoneyText.text = (users[i].money + users[i].win).ToString();
            }
        }

        private float ShowFlyEffect(IEnumerable<int> winner, IEnumerable<int> loser)
        {
            foreach (int idxW in winner)
            {
                foreach (int idxL in loser)
                {
                    // Creates one effect per winner and loser pair. With wins -1000, 0 and 1000,
                    // winners are [2] and losers [0, 1], giving two effects that fly from seats 0
                    // and 1 to seat 2.
                    GameObject go = Instantiate(prefFly);
                    go.transform.SetParent(this.transform, false);

                    var start = posFly[idxL].position;
                    go.transform.position = start;

                    go.name = idxL.ToString();//debug用，显示序列号
                    go.SetActive(true);

                    go.transform.DOMove(posFly[idxW].position, tFlyEffect);
                }
            }
            return tFlyEffect;
        }

        /// <summary>
        /// Calls onPriod with the elapsed time before each wait, so every call sees a value below
        /// time; onDone runs once, after the loop.
        /// </summary>
        IEnumerator PeriodAction(float time, float priod, Action<float> onPriod, Action onDone)
        {
            float t = 0;

            while (t < time)
            {
                onPriod(t);

                yield return new WaitForSeconds(priod);
                t += priod;
            }

            onDone();
        }

        IEnumerator AfterAction(float delay)
        {
            // Every callback starts at the same moment, each as its own coroutine on this view;
            // their waitSeconds are not applied here.
            yield return new WaitForSeconds(delay);

            foreach (var cb in _afterWinCallbacks)
            {
                cb.Invoke(this, m_characters);
            }
        }

        /// <summary>
        /// 测试方法
        /// </summary>
        [ContextMenu("Test")]
        public void Test()
        {
            // Builds three users whose win and fan are -1000/-10, 0/0 and 1000/10, runs
            // RefreshModel, and then uses a DOScaleX tween of the returned length as a timer to
            // hide the view.
            var users = new WinInfoModel.User[3];
            for (int i = 0; i < users.Length; i++)
            {
                users[i] = new WinInfoModel.User()
                {
                    name = "u" + i,
                    avatar = new AvatarItemSet(),
                    sex = (TSex)UnityEngine.Random.Range(0,2),
                    money = 1000000,
                    win = 1000 * (i - 1),
                    fan = 10 * (i - 1)
                };
            }

            var m = new WinInfoModel() { selfWin = true, tax = 1111, users = users };

            var t = RefreshModel(m);

            this.gameObject.transform.DOScaleX(1, t).OnComplete(() =>
            {
                this.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// 注册胡牌后的回调
        /// </summary>
        /// <param name="callback">等待一定时间后回调的方法</param>
        /// <param name="waitSeconds">等待时间</param>
        public void RegisterAfterWinCallback(CallbackWithAvatars callback, float waitSeconds)
        {
            // Registering the same delegate again only updates its wait, so the list holds at most
            // one entry per delegate.
            var cb = FindAfterWinCallback(callback);

            if (cb != null)
            {
                cb.waitSeconds = waitSeconds;
                return;
            }

            _afterWinCallbacks.Add(new AfterWinCallback(callback, waitSeconds));
        }

        /// <summary>
        ///  取消注册胡牌后的回调
        /// </summary>
        /// <param name="callback">等待一定时间后回调的方法</param>
        public void UnregisterAfterWinCallback(CallbackWithAvatars callback)
        {
            // Delegates that were never registered are ignored.
            var cb = FindAfterWinCallback(callback);
            if (cb != null)
            {
                _afterWinCallbacks.Remove(cb);
            }
        }

        private AfterWinCallback FindAfterWinCallback(CallbackWithAvatars callback)
        {
            // Matching uses delegate equality, so callers must pass an equal delegate to update or
            // remove an entry.
            return _afterWinCallbacks.FirstOrDefault(cb => cb.callback == callback);
        }

        private float GetLongestAfterWaitSeconds()
        {
            // With no callbacks, nothing is added to the reported duration.
            if (_afterWinCallbacks.Count == 0)
            {
                return 0;
            }
            return _afterWinCallbacks.Max(cb => cb.waitSeconds);
        }
    }
}
