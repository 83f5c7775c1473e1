/*
 * Shows a received letter from its model. When IsShow is false the object is hidden. Otherwise it
 * fills in sender and content, labels the confirm button with ConfirmText and binds both buttons
 * to the model's callbacks. A ClickMe test action shows the inspector's test model, with a close
 * handler that logs and hides the view.
 */
using System;
using Cheers;
using Components.UI;
using UnityEngine;
using UnityEngine.Events;

namespace Components.Prop.View
{
    public class LetterReceiveView : ModelingViewInTime<LetterReceiveView.Model>
    {
        [SerializeField] private FlagView TextUserName;
        [SerializeField] private FlagView TextContent;
        [SerializeField] private FlagView BtnClose;
        [SerializeField] private FlagView BtnConfirm;
        [Header("测试")]
        [SerializeField] private Model _testModel;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            if (!model.IsShow)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);

            TextUserName.Show(model.SenderUserName);
            TextContent.Show(model.TextContent);
            // The lambdas read the model passed to this call, so each update rebinds the buttons
            // to the newest callbacks.
            BtnClose.SetSingleListener(() => { model.OnClose.Invoke(); });
            BtnConfirm.Show(model.ConfirmText)
                .SetSingleListener(()=> { model.OnConfirm.Invoke(); });
        }
        [Serializable]
        public class Model
        {
            public bool IsShow;
            public string SenderUserName;
            public string TextContent;
            public Action OnClose;
            public Action OnConfirm;
            public string ConfirmText;
        }
        [ClickMe("接收信件")]
        private void TestReceiveLetter()
        {
            // Replaces the test model's close callback before each showing.
            _testModel.OnClose = () =>
            {
                Debug.Log("关闭");
                UpdateModel(new Model
                {
                    IsShow = false
                });
            };
            UpdateModel(_testModel);
        }
        
    }
}
