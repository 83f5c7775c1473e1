/*
 * Carries one hurry-up request: urging and urged seats, an optional sound callback, and the view
 * index checked for desk knocks.
 */
using System;
using GameBase;


namespace Components.HurryUp
{
    [Serializable, EventQueueMessage("game.base.view", "game")]
    public class HurryUpModel
    {
        public TSeatType seat;
        public Action playSoundDelegate;
        public bool isFromTrashTalk;
        public TSeatType beUrgedSeat;

        public int lastPlayerViewIndex;
    }
}
