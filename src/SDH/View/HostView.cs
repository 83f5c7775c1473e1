/*
 * Drives the host-choosing UI by phase: the window is visible only while the local player chooses
 * and the result only when complete, every other phase hiding both. Complete plays the host audio
 * and the result animation, whose duration is added to the time taken; history results snap into
 * place with no animation.
 */
using System;
using ChinesePokerAI.SDH;
using Components;
using GameBase;
using UnityEngine;

namespace SDH.View
{
    public class HostView : ModelingViewInTime<HostView.Model>
    {        
        [Serializable, EventQueueMessage("", "game.sdh.view")]
        public class Model
        {
            /// <summary>
            /// 阶段
            /// </summary>
            public enum Phase
            {
                /// <summary>
                /// 不显示
                /// </summary>
                None,

                /// <summary>
                /// 自己选主
                /// </summary>
                SelfChoosing,

                /// <summary>
                /// 选其他人选主中
                /// </summary>
                OtherChoosing,

                /// <summary>
                /// 反主淘汰
                /// </summary>
                GiveUp,
                
                /// <summary>
                /// 选定结果
                /// </summary>
                Complete,
            }

            /// <summary>
            /// 当前阶段
            /// </summary>
            public Phase phase;

            /// <summary>
            /// 选择结果
            /// </summary>
            public TCardHostType hostType;
            
            /// <summary>
            /// Set for replayed results, which skip the result animation.
            /// </summary>
            public bool isHistory;

            public PlayerVoiceInfo voice;

            /// <summary>
            /// 当前玩家选好主牌的回调
            /// </summary>
            public Action<TCardHostType> onChooseHost;
        }

        [SerializeField]
        private ChooseHostWindow _window;
        [SerializeField]
        private HostResultFx _result;

        [TestModel("")]
        public Model testModel;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            timeTaken = 0;

            // ToggleUIByPhase returns 0, so timeTaken stays 0 unless the result animation adds its
            // length.
            timeTaken += ToggleUIByPhase(model.phase);

            switch (model.phase)
            {
                // None also destroys the shown flag; OtherChoosing and GiveUp only change
                // visibility.
                case Model.Phase.None:
                    _result.ClearHostFlag();
                    break;

                case Model.Phase.SelfChoosing:
                    SDHAudioSourceMgr.Instance.PlayChoosingHost();
                    // The window forwards the player's pick to this callback after its press
                    // delay.
                    _window.SetCallback(model.onChooseHost);
                    break;

                case Model.Phase.Complete:
                    SDHAudioSourceMgr.Instance.PlayChoostHost(model.hostType, model.voice);
                    timeTaken += _result.Play(model.hostType, !model.isHistory);
                    break;
            }
        }

        private float ToggleUIByPhase(Model.Phase phase)
        {
            _window.gameObject.SetActive(phase == Model.Phase.SelfChoosing);
            // Hiding the result object does not destroy its flag; only Phase.None clears it.
            _result.gameObject.SetActive(phase == Model.Phase.Complete);
            return 0;
        }
    }
}
