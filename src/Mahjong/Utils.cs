/*
 * Shared mahjong helpers: stepping the wind, mapping seat indices between server and client, a NaN
 * vector used as an invalid marker, vector formatting, array copying, a tweened number display,
 * and a wait based on unscaled time.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong
{
    public static class Utils
    {
        /// <summary>
        /// Inverse of SeatIdxServer2Client: client 0 maps to server 1, client 1 to server 2, and so
        /// on.
        /// </summary>
        static readonly int[] mapServerSeatIdx = { 1, 2, 3, 0 };
        /// <summary>
        /// 创建“无效向量”
        /// </summary>
        public static readonly Vector3 InvalidVector3 = new Vector3(float.NaN, float.NaN, float.NaN);

        public static WindDirection NextWind(this WindDirection thisDir, bool isClockwise = false)
        {
            // Mathf.Repeat wraps into 0–3. The default direction adds 1 (3 becomes 0); clockwise
            // subtracts 1 (0 becomes 3).
            return (WindDirection)(int)Mathf.Repeat((int)thisDir + (isClockwise ? -1 : 1), 4);
        }

        public static int SeatIdxServer2Client(int serverSeatIdx)
        {
            // Shifts down by one with wraparound: server 0 becomes client 3, server 1 becomes
            // client 0.
            return (serverSeatIdx + 3) % 4;
        }
        public static int SeatIdxClient2Server(int clientSeatIdx)
        {
            // Only 0–3 are valid; any other index throws.
            return mapServerSeatIdx[clientSeatIdx];
        }

        /// <summary>
        /// 输出向量
        /// </summary>
        public static string StrV3(Vector3 vec)
        {
            // Four decimals per axis, e.g. "(1.0000,0.5000,0.0000)".
            return string.Format("({0:F4},{1:F4},{2:F4})", vec.x, vec.y, vec.z);
        }

        public static T[] CopyArray<T>(T[] src)
        {
            if (src == null)
            {
                return null;
            }
            T[] to = new T[src.Length];
            // Copies elements one to one, so reference-type elements are shared with the source.
            System.Array.Copy(src, to, to.Length);
            return to;
        }

        public static void PlayNumberAnimation(DigitSprite digitSprite, long value, NumberColor color, System.Action onComplete = null, float duration = 0.5f)
        {
            if (color != null)
            {
                var textVGradientColor = digitSprite.GetComponent<Components.UI.TextVerticalGradientColor>();
                if (textVGradientColor != null)
                {
                    textVGradientColor.colorTop = color.topColor;
                    textVGradientColor.colorBottom = color.bottomColor;
                }
                else
                {
                    // Without a gradient component, only the bottom color is used, as the plain
                    // text color.
                    digitSprite.NumText.color = color.bottomColor;
                }
            }

            // Tweens from the sprite's current value to the target. On completion the exact target
            // is written again, then onComplete is called.
            DOTween.To(() => { return digitSprite.Value; }, (v) => { digitSprite.Value = v; }, value, duration).OnComplete(() => {
                digitSprite.Value = value;
                if (onComplete != null)
                    onComplete();
            });
        }
        public static IEnumerator WaitForActionCo(float duration, System.Action onTimeout) {
            // Uses unscaled time, so a paused or slowed Time.timeScale does not stretch the wait.
            // A duration of zero or less calls onTimeout on the first step, without yielding.
            var timeout = Time.unscaledTime + duration;
            while (Time.unscaledTime < timeout) {
                yield return null;
            }
            if (onTimeout != null)
                onTimeout();
        }

        public static bool IsNaN(this Vector3 vec)
        {
            return float.IsNaN(vec.x) || float.IsNaN(vec.y) || float.IsNaN(vec.z);
        }
    }
}
