using Components.Card;

namespace PHZ
{
    /// <summary>
    /// The card moves of a zipai win, played by GameOverLayer in this order: the last dealt card,
    /// the win card from the out area, the win cards thrown from the hand, the meld from the point
    /// area, the revealed hands, then the cards left in the pile. A null step is skipped.
    /// </summary>
    public class ZiPaiGameOverCardAnim
    {
        public CardCmds dealLastCard;
        public CardCmds showWinCardFromOut;
        public CardCmds showWinCardFromHand;
        public CardCmds showWinCardFromPoint;
        public CardCmds showHandCard;
        public CardCmds showBaseCard;
    }
}
