using System.Collections.Generic;
using ScripCardType;
using GameBase;

namespace PHZ
{
    /// <summary>
    /// The cards left over at the end of a round (sheng-pai), shown as the base cards.
    /// </summary>
    [EventQueueMessage("", "game", Channel = "game.phz")]
    public struct TShengCards
    {
        public List<TScripCardNo> CardNos;
    }
}
