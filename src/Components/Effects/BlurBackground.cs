/*
 * Shows a blurred snapshot of the screen area behind this RawImage. Refresh or FadeIn starts
 * Render, which hides the image and waits for the end of the frame in CaptureScreen. CaptureScreen
 * maps this rect's position on the capture canvas into a UV rect and asks CaptureCam for a render
 * of the whole canvas. GetBlurredTexture then downsamples and blurs that texture with the shader's
 * passes, and Render displays the result. FadeIn and FadeOut tween the image alpha and share one
 * tween field, so a new fade first stops the running one.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Effects
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(RawImage))]
    public class BlurBackground : UnityEngine.EventSystems.UIBehaviour
    {
        /// <summary>
        /// Loaded from a Resources folder by MatBlur; the shader must provide passes 0, 1 and 2,
        /// which GetBlurredTexture uses.
        /// </summary>
        private const string ShaderName = "TextureGaussianBlur";

        /// <summary>
        /// Each step halves both texture sides through a right shift; for example, 2 turns a
        /// 1920x1080 capture into 480x270 for the blur passes.
        /// </summary>
        [Range(0, 6)]
        [Tooltip("[降采样次数]向下采样的次数。此值越大,则采样间隔越大,需要处理的像素点越少,运行速度越快。")]
        public int DownSampleNum = 2;

        /// <summary>
        /// Multiplied by 1/2^DownSampleNum before it is sent to the shader, so the spread is scaled
        /// to the downsampled size.
        /// </summary>
        [Range(0.0f, 20.0f)]
        [Tooltip("[模糊扩散度]进行高斯模糊时，相邻像素点的间隔。此值越大相邻像素间隔越远，图像越模糊。但过大的值会导致失真。")]
        public float BlurSpreadSize = 3.0f;

        /// <summary>
        /// Each iteration runs two blits, with passes 1 and 2; a value of 0 leaves only the
        /// downsample pass.
        /// </summary>
        [Range(0, 8)]
        [Tooltip("[迭代次数]此值越大,则模糊操作的迭代次数越多，模糊效果越好，但消耗越大。")]
        public int BlurIterations = 3;

        private RawImage _image;
        private RectTransform _rect;


        /// <summary>
        /// Holds the texture that CaptureCam.Render returns, which is that component's own target,
        /// so this class never destroys it.
        /// </summary>
        private RenderTexture _capturedTex;
        /// <summary>
        /// Created by each render and destroyed before the next render replaces it.
        /// </summary>
        private RenderTexture _finalTex;

        private Material _matBlur;

        /// <summary>
        /// Times the capture and the blur; each use resets it first.
        /// </summary>
        private System.Diagnostics.Stopwatch _sw = new System.Diagnostics.Stopwatch();

        /// <summary>
        /// Creates the material on first access with HideAndDontSave, so it is neither saved with
        /// the scene nor shown in the hierarchy; OnDestroy destroys it.
        /// </summary>
        private Material MatBlur
        {
            get
            {
                if (_matBlur == null)
                {
                    var shader = Resources.Load<Shader>(ShaderName);
                    _matBlur = new Material(shader)
                    {
                        hideFlags = HideFlags.HideAndDontSave
                    };
                }
                return _matBlur;
            }
        }

        /// <summary>
        /// Prefers 16-bit RGB565 when the device supports it, which saves memory; that format has
        /// no alpha channel.
        /// </summary>
        private RenderTextureFormat SuitableTextureFormat
        {
            get
            {
                if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.RGB565))
                    return RenderTextureFormat.RGB565;
                else
                    return RenderTextureFormat.Default;
            }
        }
        /// <summary>
        /// FadeIn and FadeOut kill this tween before starting a new one, so two fades never tween
        /// the alpha at the same time.
        /// </summary>
        private DG.Tweening.Tween fadeTween;

        #region Unity Methods

        /// <summary>
        /// Starts disabled and fully transparent, so the first FadeIn tweens the alpha from 0 to 1.
        /// </summary>
        protected override void Awake()
        {
            this._image = GetComponent<RawImage>();
            this._rect = transform as RectTransform;

            this._image.enabled = false;
            var c = this._image.color;
            c.a = 0;
            this._image.color = c;
        }

        /// <summary>
        /// Releases and destroys the last blurred texture and the material; the captured texture
        /// belongs to CaptureCam.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (_finalTex != null)
            {
                _finalTex.Release();
                DestroyObject(_finalTex);
                _finalTex = null;
            }
            if (_matBlur != null)
            {
                DestroyObject(_matBlur);
                _matBlur = null;
            }
        }

        /// <summary>
        /// Because of ExecuteInEditMode this can run outside play mode, where deferred Destroy
        /// cannot be used, so DestroyImmediate is used there.
        /// </summary>
        private static void DestroyObject(Object obj)
        {
            if (Application.isPlaying)
                Destroy(obj);
            else
                DestroyImmediate(obj);
        }

        #endregion

        /// <summary>
        /// Returns the nearest Canvas on this node or an ancestor, or null when there is none.
        /// </summary>
        private Canvas GetParentCanvas(Transform node)
        {
            if (node == null)
            {
                return null;
            }

            var canvas = node.GetComponentInParent<Canvas>();
            if (canvas == null)
            {
                return GetParentCanvas(node.parent);
            }

            return canvas;
        }

        /// <summary>
        /// Waiting for the end of the frame lets the current frame's UI finish before the capture;
        /// the UV rect is set before the render.
        /// </summary>
        private IEnumerator CaptureScreen()
        {
            yield return new WaitForEndOfFrame();

            // Pixel size of the capture canvas, which is the area the captured texture covers.
            var fullWidth = CaptureCam.Instance.captureCanvas.pixelRect.width;
            var fullHeight = CaptureCam.Instance.captureCanvas.pixelRect.height;

            // Converts this rect's canvas units into pixels; the capture canvas's factor is used
            // when no parent canvas is found.
            var parentCanvas = GetParentCanvas(transform);
            var scaleFactor = (parentCanvas == null)
                ? CaptureCam.Instance.captureCanvas.scaleFactor
                : parentCanvas.scaleFactor;

            // Treats localPosition as an offset from the screen centre. Example: a full width of
            // 1920, a rect width of 400, scale 1 and localPosition.x of 100 give x =
            // (1920-400)*0.5+100 = 860. Width and height are cast to int before scaling.
            Rect captureArea = new Rect
            {
                x = (int)((fullWidth - this._rect.rect.width * scaleFactor) * 0.5f
                    + this._rect.localPosition.x * scaleFactor),
                y = (int)((fullHeight - this._rect.rect.height * scaleFactor) * 0.5f
                    + this._rect.localPosition.y * scaleFactor),
                width = ((int)this._rect.rect.width) * scaleFactor,
                height = ((int)this._rect.rect.height) * scaleFactor
            };

            // Normalises the area to 0..1. In the example above, x = 860/1920 ≈ 0.448 and width =
            // 400/1920 ≈ 0.208, so the RawImage shows only that part of the full-canvas blur.
            Rect uvCaptureArea = new Rect(captureArea.x / fullWidth, captureArea.y / fullHeight,
                captureArea.width / fullWidth, captureArea.height / fullHeight);


            this._image.uvRect = uvCaptureArea;

            _sw.Reset();
            _sw.Start();
            _capturedTex = CaptureCam.Instance.Render();
            _sw.Stop();
        }

        /// <summary>
        /// Pass 0 downsamples into a small temporary texture. Passes 1 and 2 then ping-pong through
        /// new temporaries on each iteration, and the result is finally scaled back up into a new
        /// full-size RenderTexture. The caller owns that texture; Render keeps it in _finalTex.
        /// </summary>
        private RenderTexture GetBlurredTexture(Texture srcTexture)
        {
            // 1/2^DownSampleNum; for example, 0.25 when DownSampleNum is 2.
            float widthMod = 1.0f / (1.0f * (1 << DownSampleNum));

            MatBlur.SetFloat("_DownSampleValue", BlurSpreadSize * widthMod);

            // Changes the filter mode of the source texture itself, which here is CaptureCam's
            // shared target.
            srcTexture.filterMode = FilterMode.Point;

            var rtW = srcTexture.width >> DownSampleNum;
            var rtH = srcTexture.height >> DownSampleNum;

            var renderTexture = RenderTexture.GetTemporary(rtW, rtH, 0, SuitableTextureFormat);

            renderTexture.filterMode = FilterMode.Point;

            Graphics.Blit(srcTexture, renderTexture, MatBlur, 0);

            // The offset grows by i on each iteration. With a spread of 3 and a downsample of 2,
            // three iterations use 0.75, 1.75 and 2.75.
            for (var i = 0; i < BlurIterations; i++)
            {
                float iterationOffs = (i * 1.0f);
                MatBlur.SetFloat("_DownSampleValue", BlurSpreadSize * widthMod + iterationOffs);

                var temp = RenderTexture.GetTemporary(rtW, rtH, 0, SuitableTextureFormat);
                Graphics.Blit(renderTexture, temp, MatBlur, 1);
                // Each input is released right after its blit, so no more than two temporaries are
                // held at once.
                RenderTexture.ReleaseTemporary(renderTexture);
                renderTexture = temp;

                temp = RenderTexture.GetTemporary(rtW, rtH, 0, SuitableTextureFormat);
                Graphics.Blit(renderTexture, temp, MatBlur, 2);
                RenderTexture.ReleaseTemporary(renderTexture);
                renderTexture = temp;
            }

            // A normal RenderTexture rather than a temporary, so it survives this method; it must
            // be released and destroyed by whoever holds it.
            var result = new RenderTexture(srcTexture.width, srcTexture.height, 0, SuitableTextureFormat);
            Graphics.Blit(renderTexture, result);

            RenderTexture.ReleaseTemporary(renderTexture);
            return result;
        }

        /// <summary>
        /// The image is disabled before capturing, so the old blur is not drawn into the new
        /// capture when it sits on the captured canvas.
        /// </summary>
        private IEnumerator Render()
        {
            this._image.enabled = false;
            yield return this.CaptureScreen();

            if (_finalTex != null)
            {
                _finalTex.Release();
                DestroyObject(_finalTex);
                _finalTex = null;
            }

            _sw.Reset();
            _sw.Start();
            _finalTex = GetBlurredTexture(_capturedTex);
            _sw.Stop();

            this._image.texture = _finalTex;
            this._image.enabled = true;
        }

        #region public methods

        /// <summary>
        /// Every FadeIn captures and blurs again, so it shows a fresh snapshot, then tweens the
        /// alpha to 1, waits for the tween and calls onComplete.
        /// </summary>
        public IEnumerator FadeIn(float duration, System.Action onComplete = null)
        {
            if (fadeTween != null)
            {
                fadeTween.Kill(false);
                fadeTween = null;
            }
            yield return this.Render();

            // SetUpdate(true) runs the tween on unscaled time, so it still plays when
            // Time.timeScale is 0.
            this.fadeTween = this._image.DOFade(1.0f, duration).SetUpdate(true);
            yield return this.fadeTween.WaitForCompletion();
            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Renders nothing; the texture stays assigned and the image stays enabled at alpha 0.
        /// </summary>
        public IEnumerator FadeOut(float duration, System.Action onComplete = null)
        {
            if (fadeTween != null)
            {
                fadeTween.Kill(false);
                fadeTween = null;
            }
            this.fadeTween = this._image.DOFade(0, duration).SetUpdate(true);
            yield return this.fadeTween.WaitForCompletion();
            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Starts Render with no fade, so the image appears at its current alpha, which stays 0
        /// after Awake until a FadeIn runs.
        /// </summary>
        [ContextMenu("Blur!")]
        public void Refresh()
        {
            StartCoroutine(Render());
        }

        #endregion
    }
}
