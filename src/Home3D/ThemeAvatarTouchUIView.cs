/*
 * Input layer over the themed avatar. It passes taps to an optional tap delegate object, turns
 * horizontal drags into rotation angles and forwards double clicks, all through callbacks in the
 * latest model. The drag and double click handlers are public so UI events can call them, and they
 * do nothing until a model has arrived.
 */
using System;
using Components;
using Components.Avatar;
using UnityEngine;
using UnityEngine.EventSystems;
using ViewComponents.Runtime.Script.Ext;

namespace Home3D
{
    ///  <summary>
    ///  3D主界面人物展示UI
    ///  </summary>
    [Serializable]
    public class ThemeAvatarTouchUIView : ModelingViewInTime<ThemeAvatarTouchUIView.Model>
    {
        public class Model
        {
            public bool isShow;
            public Action onTouch;
            public Action onDoubleClick;
            public Action<float> onDragRotate;
        }

        [SerializeField,Tooltip("根据当前model的数据变化，是否进行显隐切换")]
        private bool canShowHide;
        /// <summary>
        /// 上层需要点击响应时，设置这个脚本
        /// </summary>
        [SerializeField, Components.Attributes.AllowNone]
        private UnityEngine.Object touchDelegate; // Components.ServerEvent.View.ITapDelegate类型，但是案例里location里引用不到ServerEvent.View程序集生成的类型
        [SerializeField] private float rotateSensity = 10f;                       //灵敏度

        [SerializeField] private float dragthreshold = 0.7f;                      //旋转角度阈值

        private Model _model;

        /// <summary>
        /// 更新ui
        /// </summary>
        /// <param name="model"></param>
        /// <param name="timeTaken"></param>
        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            // Visibility follows isShow only when canShowHide is on.
            if (canShowHide)
                gameObject.SetActive(model.isShow);

            // touchDelegate is resolved to ITapDelegate on each update. If that yields nothing,
            // taps are not wired.
            touchDelegate.ParseComponent<Components.ServerEvent.View.ITapDelegate>()?.SetTapHandler(model.onTouch);
            _model = model;
        }

        /// <summary>
        ///     主题人物拖拽旋转
        /// </summary>
        /// <param name="baseEventData"> 拖拽事件数据 </param>
        public void OnDragHandle(BaseEventData baseEventData)
        {
            var eventData = baseEventData as PointerEventData;
            // Only horizontal movement counts, and only when this event's delta exceeds
            // dragthreshold. With a sensitivity of 10, a delta of 2 gives an angle of 20.
            if (Mathf.Abs(eventData.delta.x) > dragthreshold)
            {
                var angle = eventData.delta.x * rotateSensity;
                _model?.onDragRotate?.Invoke(angle);
            }
        }

        /// <summary>
        /// 双击操作
        /// </summary>
        public void OnDoubleClickHandle()
        {
            _model?.onDoubleClick?.Invoke();
        }
    }
}
