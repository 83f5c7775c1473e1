using Components.Card;
using GameBase;

namespace Common
{
    /// <summary>
    /// The right to switch the layout of one card area (type, index), pushed by the room
    /// controllers to the views: can grants or withdraws the switch, switchNow applies it at once,
    /// visible shows the switch control.
    /// </summary>
    [EventQueueMessage("", "game", Channel = "game")]
    public struct SwitchRight
    {
        public CardAreaType type;
        public int index;
        public bool can;
        public bool switchNow;
        public bool visible;

        public SwitchRight(CardAreaType type, int index, bool can, bool switchNow, bool visible)
        {
            this.type = type;
            this.index = index;
            this.can = can;
            this.switchNow = switchNow;
            this.visible = visible;
        }
    }
}
