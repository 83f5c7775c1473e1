/*
 * Connects a host room's tap area to a tap callback supplied through its Model, and tracks whether
 * the progress animator is still playing a state. Awake registers the view and subscribes to the
 * progress animator's state-machine triggers. Entering any state resets the times counter to 0,
 * and tapLock stays set while the current state has not finished its first pass. HostTapHandle
 * reads that lock and counter when a tap arrives, and UpdateModel installs a fresh tap handler
 * each time a model is pushed.
 */
using System;
using System.Collections.Generic;
using Components.EditorExtension;
using Components.ServerEvent.View;
using Cheers;
using Components.Attributes;
using UniRx;
using UnityEngine;
using Components.RoomStoredItems.InteractableHostRoom.Editor;


namespace Components.RoomStoredItems
{
    [RequireComponent(typeof(ModelingViewRegHelper))]
    public class HostRoomTapEventView:ModelingViewInTime<HostRoomTapEventView.Model>
    {        
        [Serializable]
        public class HostTapSetting
        {                        
            [AllowNone, ShowAs("累计点击次数动画控制机"), Header("(点击次数int参数需命名\"times\")")]
            public Animator progressAnimator;           
            [AllowNone, ShowAs("每次点击动画状态机"), Header("(每次点击trigger需命名\"tap\"，AnimatorOverrideController)")]
            public Animator tapAnimator; 

            [Header("点击时随机播放下列动画之一"), ShowAs("动画片段")]
            public List<AnimationClip> clips;
            [Header("点击时随机播放下列声音、粒子特效之一（需PlayOnAwake）"), ShowAs("声音粒子")]
            public List<GameObject> tapEffects;
            [ShowAs("触碰区域"), Tooltip("添加脚本TapDelegate")]
            public TapDelegate hostTapListener;
                       
            [HideInInspector]
            public AnimatorOverrideController tapAnimOverriderCntrlr;
            public string timesParamName { get { return "times"; } }
            public string tapParamName { get { return "tap"; } }
            public string tapClipName { get { return "TapEffectDefaultClip"; } }
            /// <summary>
            /// Runtime-only flag written by the state-update subscription and checked at the start
            /// of each tap.
            /// </summary>
            [NonSerialized]
            public bool tapLock;
            [Serializable]
            public struct TapConditionInfo
            {
                public int nameHash;
                public int value;
            }
            [HideInInspector]
            public List<TapConditionInfo> tapTimesCondition;
        }

        [SerializeField, ShowAs("动画参数设置")]
        HostTapSetting _setting;

        private void Awake()
        {
            GetComponent<ModelingViewRegHelper>().Register();
            SetStateObserver(_setting);
        }

        private void SetStateObserver(HostTapSetting setting)
        {
            setting.progressAnimator.GetBehaviours<UniRx.Triggers.ObservableStateMachineTrigger>().ForEach(obSet =>
            {
                obSet.OnStateEnterAsObservable().Subscribe(onStateInfo =>
                {
                    onStateInfo.Animator.SetInteger(setting.timesParamName, 0);
                });
                obSet.OnStateUpdateAsObservable().Subscribe(onStateInfo =>
                {
                    // A normalizedTime below 1 means the state has not yet played through once,
                    // e.g. 0.4 locks taps and 1.0 frees them.
                    var isLocked = onStateInfo.StateInfo.normalizedTime < 1;
                    setting.tapLock = isLocked;
                });
            });
        }

        protected override void OnDestroy()
        {
            GetComponent<ModelingViewRegHelper>().Unregister();
            base.OnDestroy();
        }

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            // Each model replaces the previous handler; the GameObject's name is passed along as
            // the object label used in reports.
            _setting.hostTapListener.SetTapHandler(() =>
            {
                model.OnTap(_setting, name);
            });
        }

        [ClickMe("一键测试&初始化", null, null)]
        void RunTest()
        {
            InteractableHostRoomInit.InitInteractableHostRoom(_setting,gameObject);
            var e = new HostTapHandle();
            var m = new Model()
            {
                OnTap = e.OnTap
            };
            UpdateModel(m);
        }

        [ClickMe("测试点击", null, null)]
        void RunTestClick()
        {
            var e = new HostTapHandle();
            e.OnTap(_setting,name);
        }

        public class Model
        {
            public Action<HostTapSetting,string> OnTap;
        }
    }

    namespace InteractableHostRoom.Editor
    {

        public static class InteractableHostRoomInit
        {
            public static void InitInteractableHostRoom(HostRoomTapEventView.HostTapSetting setting, GameObject obj)
            {
            }
        }
    }
}
