/*
 * Flashes a Graphic by swapping in a material made from a named shader and tweening one float
 * property between _fxPropVal1 and _fxPropVal2, _times times. The original material is snapshotted
 * at Initialize and put back when the tween sequence is killed.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Components.UIAnimation {
    // 闪光
    [Serializable]
    public class UIFlashAnimation : UIAnimationBase {
        public string _shaderName = "MELDENEX/UI/White";
        public string _propName = "_Level";
        public int _fxPropVal1;
        public int _fxPropVal2 = 1;
        public int _times = 2;

        private Shader _fxShader;
        private Sequence _tween;
        private Graphic _g;
        private Material _oldMat;
        private Material _fxMat;

        /// <summary>
        /// The shader is looked up once and cached, but a new material is created on every call.
        /// Support needs both a Graphic and that material.
        /// </summary>
        protected override bool InitComponents() {
            _g = gameObject.GetComponent<Graphic>();

            if (_fxShader == null) {
                _fxShader = Shader.Find(_shaderName);
                if (_fxShader == null) {
                    PrettyLog.Error("Cannot find flash effect shader");
                    _fxMat = null;
                }
            }

            if (_fxShader != null) {
                _fxMat = new Material(_fxShader);
            }
            else {
                _fxMat = null;
            }

            return _g != null && _fxMat != null;
        }

        protected override void SnapshotRawData() {
            base.SnapshotRawData();
            _oldMat = _g.material;
        }

        /// <summary>
        /// Starts the flash from _fxPropVal1 with the effect material already on the Graphic.
        /// </summary>
        public override void ResetToStartState() {
            if (_g == null || _fxMat == null) { return; }

            _fxMat.SetFloat(_propName, _fxPropVal1);
            _g.material = _fxMat;
        }

        protected override Tween GetTween() {
            if (_g == null || _fxMat == null) { return null; }

            // Each flash is an up step and a down step, so duration is split into _times * 2
            // parts: 0.5 s with 2 flashes gives four 0.125 s steps. With _times of 0, no steps are
            // added.
            var subDuration = duration / _times / 2;
            // Under DOTween's default auto-kill, OnKill also runs after normal completion, so the
            // Graphic gets its original material back either way.
            _tween = DOTween.Sequence().OnKill(() => {
                if (_g != null) {
                    _g.material = _oldMat;
                }
            });
            for (var i = 0; i < _times; i++) {
                _tween.Append(
                          DOTween.To(
                              () => _fxMat.GetFloat(_propName),
                              v => { _fxMat.SetFloat(_propName, v); },
                              _fxPropVal2,
                              subDuration))
                      .Append(
                          DOTween.To(
                              () => _fxMat.GetFloat(_propName),
                              v => { _fxMat.SetFloat(_propName, v); },
                              _fxPropVal1,
                              subDuration));
            }

            return _tween;
        }
    }
}
