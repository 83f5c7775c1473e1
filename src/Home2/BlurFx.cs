/*
 * Renders a blurred copy of a sprite's texture into the attached RawImage and fades that image in
 * or out with DOTween. FadeIn calls Render, which destroys the previous result and builds a new
 * full-size RenderTexture through GetBlurredTexture. GetBlurredTexture does one downsampling pass,
 * then two shader passes per iteration on temporary textures, then a blit back to full size. Awake
 * hides the image and makes it transparent, so nothing shows until Render enables it. Both fades
 * share one tween field, so a new fade kills any fade still running, and OnDestroy frees the owned
 * render texture and the lazily created material.
 */
using System.Collections;
using System.Diagnostics;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Home2
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(RawImage))]
    public class BlurFx : UIBehaviour
    {

        /// <summary>
        /// Loaded from a Resources folder; MatBlur builds the material from it on first use.
        /// </summary>
        const string ShaderName = "TextureGaussianBlur";
        [Range(0f, 6f)]
        [Tooltip("[降采样次数]向下采样的次数。此值越大,则采样间隔越大,需要处理的像素点越少,运行速度越快。")]
        public int DownSampleNum = 2;
        [Range(0f, 20f)]
        [Tooltip("[模糊扩散度]进行高斯模糊时，相邻像素点的间隔。此值越大相邻像素间隔越远，图像越模糊。但过大的值会导致失真。")]
        public float BlurSpreadSize = 3;
        [Range(0f, 8f)]
        [Tooltip("[迭代次数]此值越大,则模糊操作的迭代次数越多，模糊效果越好，但消耗越大。")]
        public int BlurIterations = 3;

        private RawImage _image;
        private RenderTexture _finalTex;
        /// <summary>
        /// Restarted around each blur in Render; nothing in this class reads the elapsed time.
        /// </summary>
        private Stopwatch _sw = new Stopwatch();

        private Material _matBlur;
        private Material MatBlur
        {
            get
            {
                // Created on first access and hidden from the hierarchy and from scene saving, so
                // OnDestroy has to destroy it explicitly.
                if (_matBlur == null)
                {
                    Shader shader = Resources.Load<Shader>(ShaderName);
                    _matBlur = new Material(shader);
                    _matBlur.hideFlags = HideFlags.HideAndDontSave;
                }

                return _matBlur;
            }
        }

        public Texture Texture
        {
            get { return _image.texture; }
            set { _image.texture = value; }
        }

        protected override void Awake()
        {
            _image = GetComponent<RawImage>();

            // Starts disabled and at alpha 0 so FadeIn can fade alpha from 0 up to 1 after Render
            // enables it.
            _image.enabled = false;

            var color = _image.color;
            color.a = 0;
            _image.color = color;
        }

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
        /// Destroy is deferred and meant for play mode; under ExecuteInEditMode outside play mode
        /// the object goes through DestroyImmediate.
        /// </summary>
        private static void DestroyObject(Object obj)
        {
            if (Application.isPlaying)
                Destroy(obj);
            else
                DestroyImmediate(obj);
        }

        private RenderTexture GetBlurredTexture(Texture srcTexture)
        {
            // Equals 1/(2^DownSampleNum); with DownSampleNum 2 it is 0.25, so a spread of 3 gives
            // a shader value of 0.75.
            float rtWRatio = 1.0f / (1.0f * (1 << DownSampleNum));
            MatBlur.SetFloat("_DownSampleValue", BlurSpreadSize * rtWRatio);

            // Changes the filter mode on the caller's texture itself, and that change persists
            // after this call.
            srcTexture.filterMode = FilterMode.Point;
            // The integer shift truncates: a width of 1023 at DownSampleNum 2 gives 255.
            int rtW = srcTexture.width >> DownSampleNum;
            int rtH = srcTexture.height >> DownSampleNum;

            RenderTexture rt = RenderTexture.GetTemporary(rtW, rtH, 0, RenderTextureFormat.RGB565);
            rt.filterMode = FilterMode.Point;
            // Shader pass 0 writes the downsampled copy.
            Graphics.Blit(srcTexture, rt, MatBlur, 0);

            for (int i = 0; i < BlurIterations; i++)
            {
                // Each iteration widens the spread by one, so with spread 3 and ratio 0.25 three
                // iterations use 0.75, 1.75 and 2.75.
                float iterationOffs = (i * 1.0f);
                MatBlur.SetFloat("_DownSampleValue", BlurSpreadSize * rtWRatio + iterationOffs);

                RenderTexture rt1 = RenderTexture.GetTemporary(rtW, rtH, 0, RenderTextureFormat.RGB565);
                // Passes 1 and 2 run back to back; after each blit the old temporary is released
                // and rt points at the new one, so only one temporary is held between blits.
                Graphics.Blit(rt, rt1, MatBlur, 1);
                RenderTexture.ReleaseTemporary(rt);
                rt = rt1;

                rt1 = RenderTexture.GetTemporary(rtW, rtH, 0, RenderTextureFormat.RGB565);
                Graphics.Blit(rt, rt1, MatBlur, 2);
                RenderTexture.ReleaseTemporary(rt);
                rt = rt1;
            }

            // Scaled back to source size as a regular RenderTexture rather than a temporary, so
            // the caller owns it and must Release and destroy it, as Render and OnDestroy do.
            var blurTex = new RenderTexture(srcTexture.width, srcTexture.height, 0, RenderTextureFormat.RGB565);
            Graphics.Blit(rt, blurTex);
            RenderTexture.ReleaseTemporary(rt);

            return blurTex;
        }

        private void Render(Texture tex)
        {
            _image.enabled = false;

            // The previous result is released before a new one is built, so each component keeps
            // at most one blurred texture alive.
            if (_finalTex != null)
            {
                _finalTex.Release();
                DestroyObject(_finalTex);
                _finalTex = null;
            }
            _sw.Reset();
            _sw.Start();
            _finalTex = GetBlurredTexture(tex);
            _sw.Stop();
            _image.texture = _finalTex;
            _image.enabled = true;
        }

        Tween fadeTween;
        public IEnumerator FadeIn(Sprite sprite, float duration, System.Action onComplete = null)
        {
            // Kills a running fade in either direction so that two tweens never drive the same
            // alpha.
            if (fadeTween != null)
            {
                fadeTween.Kill();
                fadeTween = null;
            }

            Render(sprite.texture);
            // SetUpdate(true) runs the fade on unscaled time, so it still advances while
            // Time.timeScale is 0.
            fadeTween = _image.DOFade(1f, duration).SetUpdate(true);
            yield return fadeTween.WaitForCompletion();

            onComplete?.Invoke();
        }

        public IEnumerator FadeOut(float duration, System.Action onComplete = null)
        {
            if (fadeTween != null)
            {
                fadeTween.Kill();
                fadeTween = null;
            }

            fadeTween = _image.DOFade(0f, duration).SetUpdate(true);
            yield return fadeTween.WaitForCompletion();

            onComplete?.Invoke();
        }
    }

}
