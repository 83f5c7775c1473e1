/*
 * Runs the mahjong balance as a chain of phases taken from _phaseObjects in order. When a model
 * arrives, it hides the game UI and checks every player for a big win. With no big win it skips
 * phase 0 and starts phase 1. Each phase calls OnPlayNextPhase when done, which starts the next
 * phase until none are left; EndBalance then restores the UI and calls toBalance2. Starting a
 * phase ends all the others, so only one runs at a time.
 */
using Components.Balance;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cheers;
using Components;
using Components.Cam;

namespace Mahjong.Balance
{
    public class MahjongBalanceView : ModelingViewInTime<BalanceModel>
    {
        [Header("结算通用设置")]
        [SerializeField] private GameObject[] _hideObjects;
        [SerializeField] private GameObject[] _phaseObjects;

        /// <summary>
        /// Filled in Awake in _phaseObjects order, skipping objects that have no phase component;
        /// positions here are the phase indices.
        /// </summary>
        private List<IBalancePhase<BalanceModel>> _phases = new List<IBalancePhase<BalanceModel>>();

        private bool _isPlaying;
        private int m_PhaseIndex;

        const string PingHu = "PingHu";

        [Header("测试用")]
        [SerializeField] private BalanceModel _testBalanceModel;

        void Awake()
        {
            LoadPhases();
        }

        void Start()
        {
            InitAllPhases();
        }

        protected override void UpdateModel(BalanceModel model, ref float timeTaken)
        {
            StartCoroutine(PlayFirstPhaseCo(model));
        }

        public void BeginBalance()
        {
            // Objects are hidden even when a balance is already running; the guard then only skips
            // re-initialising the phases.
            ToggleHideObjs(false);
            if (_isPlaying)
                return;
            InitAllPhases();
            _isPlaying = true;
            m_PhaseIndex = 0;
        }

        public void EndBalance(BalanceModel data)
        {
            ToggleHideObjs(true);
            if (!_isPlaying)
                return;
            // The guard makes a second EndBalance only restore visibility, without ending the
            // phases or calling toBalance2 again.
            EndAllPhases();
            _isPlaying = false;
            if (data.toBalance2 != null)
                data.toBalance2();
        }

        private void ToggleHideObjs(bool isVisible)
        {
            SingletonSceneMonoBehaviour<CameraManager>.FindInstance.UICamera.enabled = isVisible;
            TypeUtility.ForEach(_hideObjects, go => go.SetActive(isVisible));
        }

        private void LoadPhases()
        {
            // find phases in _phaseObjects
            _phases.Clear();
            foreach (var go in _phaseObjects)
            {
                var phase = go.GetComponent<IBalancePhase<BalanceModel>>();
                if (phase != null)
                    _phases.Add(phase);
            }
        }

        private void InitAllPhases()
        {
            _phases.ForEach(p => p.Initialize());
        }

        private IEnumerator PlayFirstPhaseCo(BalanceModel data)
        {
            PrettyLog.Log("cam: {0}", CameraManager.FindInstance.CurrentMainCamera);

            BeginBalance();
            // When nobody won big, the first phase is skipped by advancing the index straight to
            // the next one.
            if (!IsCanSkipBalance1(data))
            {
                yield return PlayPhaseCo(m_PhaseIndex, data, OnPlayNextPhase); // first phase
            }
            else
            {
                OnPlayNextPhase(data);
            }
        }

        private bool IsCanSkipBalance1(BalanceModel data)
        {
            bool bigWin = false;
            // detectBigWin sits before the || so every balance gets its isBigWin written, even
            // after a big win has been found.
            foreach (var item in data.playerBalances)
                bigWin = detectBigWin(item) || bigWin;
            return !bigWin;
        }

        // model里没有epic和overview的设置标记所以需要计算
        bool detectBigWin(MJPlayerBalance playerBalanceData)
        {
            bool result = false;
            if (playerBalanceData.isWinner) // 是胡牌玩家
            {
                if (playerBalanceData.isZimo) // 只要是自摸就是大胜
                {
                    result = true;
                }
                else // 点炮的时候
                {
                    // 如果玩家的扣分中有不是平胡类型的就是大胜
                    foreach (var item in playerBalanceData.winStyleInfos)
                    {
                        if (!item.raw.Equals(PingHu))
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            // The result is stored on the balance, where MahjongBalanceEpicWin reads it.
            playerBalanceData.isBigWin = result;
            return result;
        }

        private void OnPlayNextPhase(BalanceModel data)
        {
            m_PhaseIndex++;
            // Past the last phase the balance ends; e.g. with two phases, index 2 calls
            // EndBalance.
            if (m_PhaseIndex < _phases.Count)
                StartCoroutine(PlayPhaseCo(m_PhaseIndex, data, OnPlayNextPhase));
            else
                EndBalance(data);
        }

        IEnumerator PlayPhaseCo(int index, BalanceModel data, System.Action<BalanceModel> nextCallback)
        {
            // End all phases except current
            for (int i = 0; i < _phases.Count; i++)
            {
                if (i != index)
                    _phases[i].End();
            }
            // An out-of-range index or a missing phase ends the coroutine without calling
            // nextCallback, so the chain stops there.
            if (index < 0 || index >= _phases.Count || _phases[index] == null)
                yield break;
            yield return _phases[index].PlayCo(data, nextCallback);
        }

        private void EndAllPhases()
        {
            _phases.ForEach(p => p.End());
        }

        [Cheers.ClickMe]
        void TestReset()
        {
            EndBalance(_testBalanceModel);
        }

        [Cheers.ClickMe]
        void TestPlayEpicWin()
        {
            BeginBalance();
            // Passing a null callback stops the chain after this single phase.
            StartCoroutine(PlayPhaseCo(0, _testBalanceModel, null));
        }

        [Cheers.ClickMe]
        void TestPlayOverview()
        {
            BeginBalance();
            StartCoroutine(PlayPhaseCo(1, _testBalanceModel, null));
        }
    }
}
