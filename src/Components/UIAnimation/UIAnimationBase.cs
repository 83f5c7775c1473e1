/*
 * Base for serializable UI tween steps built on DOTween. A step is stored as a string of assembly
 * name, type name and JSON. Deserialize creates the instance and holds the JSON; Initialize must
 * then be called with the target object to apply the JSON, find the components and snapshot the
 * starting state. Play wraps the subclass tween in a sequence that can first reset the target to
 * its start state.
 */
using System;
using System.Reflection;
using DG.Tweening;
using UnityEngine;

namespace Components.UIAnimation {
    [Serializable]
    public abstract class UIAnimationBase {
        /// <summary>
        /// The type name with UI and Animation removed, e.g. UIFadeAnimation gives Fade.
        /// </summary>
        public virtual string name {
            get { return GetName(GetType()); }
        }

        /// <summary>
        /// Object name plus full type name, e.g. Panel-Components.UIAnimation.UIFadeAnimation. Play
        /// uses it as the tween id and in debug logs.
        /// </summary>
        public string id {
            get {
                var rn = this.gameObject == null ? "(uninitialized)" : this.gameObject.name;
                return $"{rn}-{GetType()}";
            }
        }

        public float duration = 0.5f;
        public Ease ease;

        public bool appendToPrevious;
        public bool enabled = true;
        public bool resetOnStart;

        protected GameObject gameObject;
        protected bool _showDebugInfo;

        /// <summary>
        /// NonSerialized keeps these runtime flags out of the JSON written by Serialize.
        /// </summary>
        [NonSerialized]
        public bool isSupported;

        [NonSerialized]
        public bool isDeserialized;

        /// <summary>
        /// JSON payload held by Deserialize until Initialize applies it.
        /// </summary>
        private string serializedData;

        // 保存第一次的初始状态
        private bool _hasRawData;

        protected UIAnimationBase() {
            _hasRawData = false;
            this.isSupported = false;
            this.isDeserialized = false;
        }

        public static string GetName(Type type) {
            return type.Name.Replace("UI", "").Replace("Animation", "");
        }

        /// <summary>
        /// JSON is applied only once, component lookup repeats only until it succeeds, and the raw
        /// state is snapshotted only after support is confirmed.
        /// </summary>
        public void Initialize(GameObject go, bool saveRawData = true) {
            this.gameObject = go;

            if (!isDeserialized) {
                DoDeserialize();
                isDeserialized = true;
            }

            if (!isSupported) {
                isSupported = InitComponents();
            }

            if (isSupported && saveRawData) {
                SaveRawData();
            }
        }

        protected void SaveRawData() {
            if (!_hasRawData) {
                SnapshotRawData();
            }

            _hasRawData = true;
        }

        protected abstract bool InitComponents();

        protected virtual void SnapshotRawData() {
        }

        public abstract void ResetToStartState();

        protected abstract Tween GetTween();

        /// <returns>不要进行删改操作</returns>
        public Tween Play(bool resetToStartState,
            bool showDebugInfo = false) {
            if (!isSupported) { return null; }

            _showDebugInfo = showDebugInfo;
            // With resetOnStart, the reset waits until the sequence actually starts, which matters
            // when it is appended after other tweens. Otherwise the target jumps to its start
            // state right away.
            var s = DOTween.Sequence();
            if (resetToStartState) {
                if (resetOnStart) {
                    s.OnStart(() => {
                        if (_showDebugInfo) {
                            PrettyLog.Log("UIAnim {0} is started", id);
                        }

                        this.ResetToStartState();
                    });
                }
                else {
                    this.ResetToStartState();
                }
            }

            s.Append(GetTween().SetEase(ease).SetId(id))
             .OnComplete(() => {
                 if (_showDebugInfo) {
                     PrettyLog.Log("UIAnim {0} is completed", id);
                 }
             });
            return s;
        }

        public virtual string Serialize() {
            var type = this.GetType();
            var assemblyName = type.Assembly.FullName;
            var typeName = type.FullName;
            var jsonData = JsonUtility.ToJson(this);
            return $"{assemblyName}!{typeName}!{jsonData}";
        }

        public static UIAnimationBase Deserialize(string data) {
            // Splits on '!' and requires exactly three parts, so JSON containing '!', for example
            // in a string field, is rejected here.
            var firstSepIx = data.Split('!');
            if (firstSepIx.Length != 3) {
                PrettyLog.Error(
                    "Invalid serialized UIAnimation data: \n{0}",
                    data);
                return null;
            }

            var assembly = Assembly.Load(firstSepIx[0]);
            var type = assembly.GetType(firstSepIx[1]);
            if (type == null) {
                PrettyLog.Warn(
                    $"Serialized type '{type}' is not found");
                return null;
            }

            if (!type.IsSubclassOf(typeof(UIAnimationBase))) {
                PrettyLog.Error(
                    $"Serialized type '{type}' is not a UIAnimationBase's subclass");
                return null;
            }

            // CreateInstance needs a public parameterless constructor on the subclass. Fields stay
            // at their defaults until Initialize applies serializedData.
            var anim = (UIAnimationBase)Activator.CreateInstance(type);
            anim.serializedData = firstSepIx[2];
            return anim;
        }

        protected void DoDeserialize() {
            JsonUtility.FromJsonOverwrite(serializedData, this);
        }
    }
}
