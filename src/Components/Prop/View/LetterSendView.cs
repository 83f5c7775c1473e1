/*
 * Drives a letter-writing panel from a Model. Each update shows or hides the panel, shows either
 * the chosen receiver's name or the prompt to pick one, fills the message field, binds the buttons
 * and the field's end-edit event to the model's callbacks, and shows the error tip. When a
 * remaining-time getter returns a value, a DOTween sequence tagged with ValidTimeTip refreshes the
 * countdown text once a second. That sequence is killed at the start of each shown update, so at
 * most one countdown loop runs at a time.
 */
using System;
using Cheers;
using Components.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Prop.View
{
    public class LetterSendView : ModelingViewInTime<LetterSendView.Model>
    {
        [Serializable]
        public class Model
        {
            //控制显示隐藏
            public bool IsShow;
            //是否播放发送动画
            public bool PlaySendAnim;
            //选择收信人
            public Action OnSelectReceiver;
            //已选择收信人名,为null表示未选择
            public string ReceiverName;
            //信件内容
            public string TextContent;
            //信件内容编辑结束
            public Action<string> OnEditTextContentEnd;
            //点击发送按钮
            public Action OnSend;
            //点击关闭按钮
            public Action OnClose;
            //存在错误提示时,显示文字
            public string ErrorTip;
            //获取发送倒计时,为null表示不显示
            public Func<long?> GetRemainTime;
        }

        [SerializeField] private FlagView TextReceiverName;
        [SerializeField] private FlagView TextReceiverTip;
        [SerializeField] private FlagView[] BtnSelectReceiver;
        [SerializeField] private InputField InputMessageField;
        [SerializeField] private FlagView BtnClose;
        [SerializeField] private FlagView BtnSend;
        [SerializeField] private FlagView TextErrorTip;
        [SerializeField] private GameObject AfterSendAnim;
        [SerializeField] private FlagView ValidTimeTip;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            // This is checked before the IsShow test, so the send effect still fires when the same
            // model hides the panel.
            if (model.PlaySendAnim)
            {
                // Turning the effect object off and then on re-enables it even if it is already
                // active, which restarts whatever plays on enable.
                AfterSendAnim.SetActive(false);
                AfterSendAnim.SetActive(true);
            }
            // When hidden, the method returns before any binding, so listeners and the countdown
            // from the last shown update are left as they were.
            if (!model.IsShow)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            BtnClose.SetSingleListener(() => { model.OnClose.Invoke(); });
            // Null and empty names both count as no receiver chosen.
            var receiverSelected = !string.IsNullOrEmpty(model.ReceiverName);
            TextReceiverName.Show(receiverSelected).Show(model.ReceiverName, false);
            TextReceiverTip.Show(!receiverSelected);
            InputMessageField.text = model.TextContent;
            // Unity's onEndEdit keeps adding listeners, so it is cleared first; otherwise each
            // update would invoke the callback once more.
            InputMessageField.onEndEdit.RemoveAllListeners();
            InputMessageField.onEndEdit.AddListener(textContent => { model.OnEditTextContentEnd.Invoke(textContent); });
            BtnSelectReceiver.ForEach(btnSelect =>
            {
                btnSelect.SetSingleListener(() => { model.OnSelectReceiver.Invoke(); });
            });
            BtnSend.SetSingleListener(() => model.OnSend.Invoke());
            TextErrorTip.Show(!string.IsNullOrEmpty(model.ErrorTip)).Show(model.ErrorTip, false);
            // The id matches SetId(ValidTimeTip) below, so this kills the countdown loop left by
            // the previous update.
            DOTween.Kill(ValidTimeTip);
            // The getter is called once here to decide visibility, so it must be assigned; a model
            // left with the default null delegate would throw.
            if (!model.GetRemainTime().HasValue)
                ValidTimeTip.Show(false);
            else
            {
                ValidTimeTip.Show(true);
                // The callback runs at once and then waits 1 second, and SetLoops(-1) repeats this
                // forever. The getter is called on every tick, so it may return null later and
                // pass a null string to Show.
                DOTween.Sequence().SetId(ValidTimeTip).AppendCallback(() =>
                {
                    ValidTimeTip.Show(model.GetRemainTime()?.ToTimeString(), false);
                }).AppendInterval(1).SetLoops(-1);
            }
        }

        /// <summary>
        /// Editor test hook: it fills _testModel with no-op callbacks so the buttons do not throw.
        /// Close logs and then pushes a hidden model.
        /// </summary>
        [ClickMe("发送信件")]
        private void TestSendLetter()
        {
            _testModel.OnSelectReceiver = () => { };
            _testModel.OnSend = () => { };
            _testModel.GetRemainTime = () => null;
            _testModel.OnClose = () =>
            {
                Debug.Log("关闭");
                // The new Model has PlaySendAnim false, so this only hides the panel.
                UpdateModel(new Model()
                {
                    IsShow = false
                });
            };
            UpdateModel(_testModel);
        }

        [Header("测试")] [SerializeField]
        private Model _testModel;
    }
}
