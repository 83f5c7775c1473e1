/*
 * Message structs for the mahjong view. Each is tagged EventQueueMessage with "game.mahjong.view"
 * as its second argument. ZhaNiaoModel carries a list of bird tiles, each with a tile code, a wind
 * and a BirdType, along with reset, history and skip flags and an onFinish callback.
 */
using System;
using System.Collections.Generic;

namespace CSMJ.Messages
{
    public enum BirdType
    {
        Winner = 0,
        Loser = 1,
        NoEffect = 2,
    }

    [GameBase.EventQueueMessage("", "game.mahjong.view")]
    public struct QiShouHuModel
    {
        public bool reset;
        public Mahjong.WindDirection wind;
        public string type;
        public string regionID;
        public Action<Common.GameModel.PortraitsModel.Act> showPortraitDelegate;
        public int[] tileCodes;
        public bool isHistory;
    }

    [GameBase.EventQueueMessage("", "game.mahjong.view")]
    public struct ZhaNiaoModel
    {
        public bool reset;
        public bool isHistory;
        public bool skipFlow;
        public List<SingleModel> Birds;
        public Action onFinish;

        /// <summary>
        /// A default SingleModel has birdType Winner, the 0 value; NoEffect is 2.
        /// </summary>
        public struct SingleModel
        {
            public int tileCode;
            public Mahjong.WindDirection wind;
            public BirdType birdType;
        }
    }
}
