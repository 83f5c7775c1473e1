/*
 * Makes a UI Graphic flash by swapping in a temporary material and tweening one float property on
 * it back and forth. Flash builds a DOTween sequence that installs the material when it starts and
 * restores the previous material when it is killed. Each new flash kills a previous one that is
 * still playing.
 */
using Components.Attributes;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Effects
{
    [RequireComponent(typeof(Graphics))]
    public class GraphicFlashEffect: MonoBehaviour
    {
        [AllowNone][SerializeField] private Shader _fxShader;
        [SerializeField] private string _propName = "_Level";
        [SerializeField] private int _fxPropVal1;
        [SerializeField] private int _fxPropVal2 = 1;
        public float duration = 0.5f;
        [SerializeField]
        private int _times = 2;
        private Sequence _tween;
        private UnityEngine.UI.Graphic _g;

        private UnityEngine.UI.Graphic g
        {
            get
            {
                // Uses Unity's overloaded equality, so this returns null once the component has
                // been destroyed; otherwise the Graphic is looked up once and cached.
                if (this == null)
                    return null;
                if (_g == null)
                {
                    _g = GetComponent<UnityEngine.UI.Graphic>();
                }
                return _g;
            }
        }

        public Tween Flash()
        {
            if (_fxShader == null)
            {
                // Falls back to a shader looked up by name; if that also fails, nothing plays and
                // null is returned.
                _fxShader = Shader.Find("FLHS/UI/White");
                if (_fxShader == null)
                {
                    PrettyLog.Error($"Cannot find flash effect shader");
                    return null;
                }
            }

            // Each flash is an up and a down half, e.g. 0.5 s over 2 flashes gives 0.125 s per
            // half.
            float onceTime = duration / _times / 2f;
            var mat = new Material(_fxShader);
            Material oldMat = null;
            var prevTween = _tween;
            _tween = DOTween.Sequence().OnStart(() =>
            {
                if (g == null && _tween != null)
                {
                    // The graphic is gone, so the sequence is killed before touching any material.
                    _tween.Kill();
                    return;
                }
                if (prevTween != null && prevTween.IsPlaying())
                    prevTween.Kill();
                oldMat = g.material;
                mat.SetFloat(_propName, _fxPropVal1);
                g.material = mat;
            }).OnKill(() =>
            {
                if (g != null)
                {
                    // Runs whenever the sequence is killed, which puts the original material back.
                    g.material = oldMat;
                }
            });
            // With _times at zero the sequence gets no tweens.
            for (var i = 0; i < _times; i++)
            {
                _tween.Append(DOTween.To(() => mat.GetFloat(_propName),
                    v => mat.SetFloat(_propName, v), _fxPropVal2, onceTime));
                _tween.Append(DOTween.To(() => mat.GetFloat(_propName),
                    v => mat.SetFloat(_propName, v), _fxPropVal1, onceTime));
            }

            return _tween;
        }
    }
}
