/*
 * Shows a QR code for a given string in a RawImage, using the size and border setting serialized
 * on the component. Any encoding error clears the image and is logged.
 */
using System;
using Common;
using Components.QRCode;
using FlagClient.Model;
using UnityEngine;
using UnityEngine.UI;
using ZXing.QrCode;

namespace Components.QRCode
{
    [Serializable]
    public class QrCodeViewOptions
    {
        public int Height = 256;
        public int Width = 256;
        /// <summary>
        /// On by default, so the shown texture takes the code's own size rather than Width and
        /// Height.
        /// </summary>
        public bool isRemoveBorders = true;
    }

    public class QRCodeView : MonoBehaviour
    {
        [SerializeField]
        private QrCodeViewOptions qrCodeViewOption;
        [SerializeField]
        private RawImage qrCodeImg;

        public void Show(string text)
        {
            try
            {
                var options = new QrCodeEncodingOptions
                {
                    Width = qrCodeViewOption.Width,
                    Height = qrCodeViewOption.Height,
                };
                qrCodeImg.texture = QRCodeGenerator.Encode(text, qrCodeViewOption.isRemoveBorders, options);
            }
            catch (Exception e)
            {
                qrCodeImg.texture = null;
                DebugWrapper.LogError(e);
            }
        }

    }
}
