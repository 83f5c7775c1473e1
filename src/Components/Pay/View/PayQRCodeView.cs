/*
 * Shows or hides the QR code payment window from a model: WeChat URLs are drawn as a QR code
 * image, Alipay URLs load in an embedded browser, and a waiting tip appears after a delay. Closing
 * through the model or either button blanks the browser, hides the window and cancels the pending
 * tip.
 */
using DG.Tweening;
using Components.QRCode;
using UnityEngine;
using UnityEngine.UI;
using ZenFulcrum.EmbeddedBrowser;
using Components.Browser;

namespace Components.Pay.View
{
    public class PayQRCodeView : ModelingViewInTime<PayQRCodeView.Model>
    {
        [System.Serializable]
        public class Model
        {
            public bool isShow;
            public string url;
            public System.Action onReturn = null;
            public System.Action onCancel = null;
            public PayChannel payChannel;
            /// <summary>
            /// Seconds before the waiting tip is shown.
            /// </summary>
            public float showWaitTipDelay = 30;
        }

        [SerializeField] Text title;
        [SerializeField] QRCodeView qrCodeView;
        [SerializeField] ZenFulcrum.EmbeddedBrowser.Browser browser;
        [SerializeField] Components.UI.ButtonView returnBtn;
        [SerializeField] Components.UI.ButtonView closeBtn;
        [SerializeField] Text scanTip;
        [SerializeField] GameObject waitTipGO;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            // A model with isShow false closes the window without calling onReturn or onCancel.
            if (!model.isShow)
            {
                CloseWindow();
                return;
            }

            returnBtn.SetSingleListener(() =>
            {
                CloseWindow();
                model.onReturn?.Invoke();
            });
            closeBtn.SetSingleListener(() =>
            {
                CloseWindow();
                model.onCancel?.Invoke();
            });

            switch (model.payChannel)
            {
                case PayChannel.wechatScan:
                    title.text = "微信支付";
                    ShowWeChatQRCode(model.url);
                    break;
                case PayChannel.aliScan:
                    title.text = "支付宝支付";
                    ShowAliQRCode(model.url);
                    break;
                // For other channels the window still opens, with no QR code or page loaded for
                // this model.
                default:
                    title.text = "其他支付";
                    DebugWrapper.LogErrorFormat("PayQRCodeView do not support pay channel:{0}", model.payChannel);
                    break;
            }
            ShowWindow(model.showWaitTipDelay);
        }

        private void ShowWindow(float showWaitTipDelay)
        {
            this.gameObject.SetActive(true);
            // The tip is hidden first and the timer is tagged with waitTipGO, so DOTween.Kill in
            // CloseWindow can cancel it before it fires.
            waitTipGO.SetActive(false);
            DOTween.Sequence().SetId<Sequence>(waitTipGO)
                .AppendInterval(showWaitTipDelay)
                .AppendCallback(() => { waitTipGO.SetActive(true); });
        }

        private void CloseWindow()
        {
            // Loading a blank page leaves the Alipay page so it does not stay open behind the
            // hidden window.
            CleanAliQRCode();
            this.gameObject.SetActive(false);
            DOTween.Kill(waitTipGO);
        }

        private void ShowAliQRCode(string url)
        {
            scanTip.text = "打开手机支付宝，扫一扫继续付款";
            // The QR image and the browser's parent are switched so only one display is visible.
            qrCodeView.gameObject.SetActive(false);
            browser.transform.parent.gameObject.SetActive(true);
            browser.allowContextMenuOn = BrowserNative.ContextMenuOrigin.Selection;
            // Links that would open a new window are handled by redirecting through
            // InnerBrowserOpener.
            browser.SetNewWindowHandler(ZenFulcrum.EmbeddedBrowser.Browser.NewWindowAction.Redirect, new InnerBrowserOpener());
            browser.Url = url;
        }

        private void CleanAliQRCode()
        {
            browser.Url = "about:blank";
        }

        private void ShowWeChatQRCode(string url)
        {
            scanTip.text = "打开手机微信，扫一扫继续付款";
            qrCodeView.gameObject.SetActive(true);
            browser.transform.parent.gameObject.SetActive(false);
            qrCodeView.Show(url);
        }
    }
}
