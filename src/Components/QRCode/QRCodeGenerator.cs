/*
 * Turns a string into a QR code texture using ZXing. Without border removal, the writer renders
 * straight into a Color32 array sized by the options. With it, the raw bit matrix is cropped to
 * the area holding dark modules, then painted pixel by pixel in black and white and flipped
 * vertically to match Texture2D rows.
 */
using UnityEngine;
using ZXing;
using ZXing.QrCode;
using ZXing.QrCode.Internal;
using ZXing.Common;
using UnityEngine.UI;

namespace Components.QRCode
{
    public class QRCodeGenerator
    {
        /// <summary>
        /// Used whenever no options are passed, including every call through GenerateQRCode.
        /// </summary>
        private static readonly QrCodeEncodingOptions DefaultOptions = new QrCodeEncodingOptions()
        {
            Width = 256,
            Height = 256
        };

        public static void GenerateQRCode(RawImage rawImg, string textForEncoding)
        {
            rawImg.texture = Encode(textForEncoding, false);
        }

        /// <summary>
        /// qr code 编码
        /// </summary>
        /// <param name="textForEncoding">编码字符串</param>
        /// <param name="width">如果会自动去掉白边 去完白边相应的宽高计算就会变化 实际玩家在全面屏手机上会看到不一样的宽高</param>
        /// <param name="height"></param>
        /// <param name="removeWhiteBorders">是否去掉白边</param>
        /// <returns></returns>
        public static Texture2D Encode(string textForEncoding, bool removeWhiteBorders, int width, int height)
        {
            var options = new QrCodeEncodingOptions
            {
                Width = width,
                Height = height,
            };
            return Encode(textForEncoding, removeWhiteBorders, options);
        }

        /// <summary>
        /// qr code 编码
        /// </summary>
        /// <param name="textForEncoding">编码字符串</param>
        /// <param name="options">编码参数</param>
        /// <returns>  </returns>
        public static Texture2D Encode(string textForEncoding, bool removeWhiteBorders = false, QrCodeEncodingOptions options = null)
        {
            options = options ?? DefaultOptions;
            var barcodeWriter = new BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,
                Options = options,
            };
            // The cropped texture takes the size of the code's data area, not the requested width
            // and height.
            if (removeWhiteBorders)
                return BitMaxtrixToTexture2D(DeleteWhiteBorders(barcodeWriter.Encode(textForEncoding)));
            else
            {
                var bitmap = barcodeWriter.Write(textForEncoding);
                Texture2D ret = new Texture2D(options.Width, options.Height);
                // SetPixels32 needs the array to hold exactly Width times Height colors.
                ret.SetPixels32(bitmap);
                // Apply uploads the written pixels; until it runs, the texture does not show them.
                ret.Apply();
                return ret;
            }
        }

        #region 删除白边
        /// <summary>
        /// 根据二维码数据删除白边
        /// </summary>
        /// <returns></returns>
        private static BitMatrix DeleteWhiteBorders(BitMatrix matrix)
        {
            // The rectangle holds the left, top, width and height of the region that contains set
            // bits.
            int[] rectangle = matrix.getEnclosingRectangle();
            int resWidth = rectangle[2];
            int resHeight = rectangle[3];

            BitMatrix resMatrix = new BitMatrix(resWidth, resHeight);
            resMatrix.clear();
            // Copies the region to the origin. With rectangle [16, 16, 224, 224], source bit [16,
            // 16] becomes result bit [0, 0] of a 224 by 224 matrix.
            for (int i = 0; i < resWidth; i++)
            {
                for (int j = 0; j < resHeight; j++)
                {
                    if (matrix[i + rectangle[0], j + rectangle[1]])
                    {
                        resMatrix[i, j] = true;
                    }
                }
            }
            return resMatrix;
        }
        #endregion

        #region 转换方法
        private static Texture2D BitMaxtrixToTexture2D(BitMatrix bitMatrix)
        {
            int width = bitMatrix.Width;
            int height = bitMatrix.Height;
            Debug.Log(string.Format("w={0},h={1}", width, height));
            Texture2D tex2d = new Texture2D(width, height);
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    // Matrix row 0 is the top of the code, while texture row 0 is the bottom. With
                    // height 224, y = 0 lands on texture row 223.
                    int realX = height - 1 - y;
                    if (bitMatrix[x, y])
                    {
                        tex2d.SetPixel(x, realX, Color.black);
                    }
                    else
                    {
                        tex2d.SetPixel(x, realX, Color.white);
                    }
                }
            }
            tex2d.Apply();
            return tex2d;
        }
        #endregion

    }
}
