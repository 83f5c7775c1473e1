/*
 * Holds the seat and card of a drawn-card message; Clear resets them to seat -1 and the card back
 * value.
 */
using ScripCardType;
using GameBase;

namespace PHZ
{
    [EventQueueMessage("", "game", Channel = "game.phz")]
    public struct TDealCardLast
    {
        public int SeatIndex;
        public TScripCardNo CardNo;

        public void Clear()
        {
            this.SeatIndex = -1;
            this.CardNo = TScripCardNo.scBack;
        }
    }
}
