/*
 * View message saying that a seat passed, with isHistory marking messages that come from a
 * game-history replay.
 */
using System;
using GameBase;
using GameBase.Clojure.Runtime;

namespace DDZ.Model
{
    [Serializable]
    [EventQueueMessage("", "game.ddz.view")]
    public class PassModel
    {
        public TSeatType seat;
        public bool isHistory;
    }
}
