/*
 * Serializable message telling GameIntroView which intro step to take. The state field picks the
 * step, isHistory makes Play skip the animation, and playerInfos and playedCallback are optional.
 */
using System;
using GameBase;
using Components.PlayerInfo;
using GameBase.EngineImport;

namespace Components.Cinematics
{
    [Serializable]
    [EventQueueMessage("", "game.cinematics")]
    public class GameIntroModel
    {
        public State state;
        public PlayerInfoViewModel[] playerInfos;
        public Action playedCallback; // 开场动画开始播放时回调，向服务器汇报我已准备好。

        public bool isHistory; // 回放模式下

        public enum State
        {
            Off,
            Ready,
            Play,
            Balance,
        }

        public GameIntroModel(State state, PlayerInfoViewModel[] playerInfos, Action playedCallback,  bool isHistory)
        {
            this.state = state;
            this.playerInfos = playerInfos;
            this.playedCallback = playedCallback;
            this.isHistory = isHistory;
        }

        /// <summary>
        /// This constructor leaves playerInfos and playedCallback null, so the view skips the info
        /// update and any callback invoke is skipped by its null-conditional call.
        /// </summary>
        public GameIntroModel(State state, bool isHistory)
        {
            this.state = state;
            this.isHistory = isHistory;
        }
    }
}
