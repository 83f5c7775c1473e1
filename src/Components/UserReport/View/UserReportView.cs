/*
 * Shows the feedback form. A hidden model hides the view; a shown one clears both inputs, shows
 * the screenshot, and binds the close and send buttons. Send passes the phone and description text
 * as they read at click time. An inspector test button runs the view with a logging test model.
 */
using UnityEngine;
using System;
using Cheers;
using UnityEngine.UI;
using Components.UI;

namespace Components.UserReport.View {
    public class UserReportView : Components.ModelingViewInTime<UserReportView.Model> {

    #pragma warning disable
        [SerializeField]
        private FlagView _close;
        [SerializeField]
        private InputField _phoneNum;
        [SerializeField]
        private InputField _description;
        [SerializeField]
        private Image _screenShot;
        [SerializeField]
        private FlagView _send;

        [Header("===测试")]
        [SerializeField]
        private Model _testModel;
    #pragma warning restore

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            if (!model.IsShow)
            {
                gameObject.SetActive(false);
                return;
            }
            // Both inputs are cleared on every show, so earlier text does not carry into a new
            // report.
            _phoneNum.text = String.Empty;
            _description.text = String.Empty;
            gameObject.SetActive(true);
            _close.SetSingleListener(() => model.OnClose());
            _screenShot.sprite = model.ScreenShot;
            // Keeps the screenshot's aspect ratio inside the image frame.
            _screenShot.preserveAspect = true;
            _send.SetSingleListener(() => model.OnSend(_phoneNum.text, _description.text));
        }

        [ClickMe("运行",null, null)]
        void RunTestModel()
        {
            // The test close callback hides the view through UpdateModel, the same way the
            // controller's close does.
            _testModel.OnClose = () =>
            {
                Debug.Log("关闭");
                UpdateModel(new Model()
                {
                    IsShow = false
                });
            };
            _testModel.OnSend = (contacts, description) =>
            {
                Debug.Log("手机：" + contacts + "，描述：" + description);
            };
            UpdateModel(_testModel);
        }
        [System.Serializable]
        public class Model
        {
            public bool IsShow;
            public Action OnClose;
            public Sprite ScreenShot;
            /// <summary>
            /// 参数为：手机号码、描述
            /// </summary>
            public Action<string, string> OnSend;
        }
    }
}
