/*
 * Plain serializable data for one server event, read by the 2D and 3D views and their delegates.
 * It carries texts, click callbacks, timing and buttons.
 */
using System;
using Components.Prop;
using Components.User;
using Nornerio.Bamboo.ServerEvent;

namespace Components.ServerEvent.View {
    [Serializable]
    public class DirectEventViewModel {
        public ServerEventType EventType;
        
        public long Times = 1;
        public long EffectLevel;
        /// <summary>
        /// Levels below 5 are Default, e.g. 4; 5 and above are Strong.
        /// </summary>
        public EffectType EffectType => EffectLevel < 5 ? EffectType.Default : EffectType.Strong;

        public UserData userOfFrom;
        public string From;
        public Action OnClickFrom;
        
        public string Location;
        public Action OnClickLocation;
        
        public string Message;
        public long DurationMs;
        
        public Nornerio.Bamboo.Prop.Data.Property PropData;

        public bool Closeable;
        public Action OnClickClose;

        public ButtonModel[] Buttons;
        public long WinMoney;

        public class ButtonModel {
            public string Title;
            public Action OnClick;
            /// <summary>
            /// When true, the 2D view closes the event after invoking OnClick.
            /// </summary>
            public bool AutoCloseEventWhenClick = true;
        }
    }
}
