using System;
using System.Collections.Generic;
using GameBase;
using Mahjong.Messages;

namespace Mahjong.Model
{
    /// <summary>
    /// The own seat's choices: whether it may discard now, and the options the server offered on
    /// a tile (peng, eat, gang, bu, win) with the answers to send.
    /// </summary>
    [EventQueueMessage("", MahjongChannels.csChannelView)]
    public class TileSelectorModel
    {
        public bool canPlay;
        public Action<int> onDiscard;
        public SelectOption selectOption;
        public bool cancelSelectOption;

        public class SelectOption
        {
            public bool canPeng;
            public bool canWin;
            /// <summary>
            /// Each plan holds the two hand tiles that eat the offered tile.
            /// </summary>
            public List<int[]> eatPlans;
            public List<GangInfo> gangPlans;
            public List<GangInfo> buPlans;
            public Action onPeng;
            public Action<TileAction, GangInfo.Type, int> onGangBu;
            public Action<int[]> onEat;
            public Action onWin;
            public Action onCancel;
        }
    }
}
