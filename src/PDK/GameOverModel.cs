/*
 * Carries the next-game button model and a callback told whether the player skipped ahead.
 */
using System;
using Components.Game;
using GameBase;

namespace PDK
{
    [EventQueueMessage("", "game", Channel = "game.pdk")]
    public class GameOverModel
    {
        public NextGameModel NextGameModel;
        public Action<bool> OnFinish;
    }
}
