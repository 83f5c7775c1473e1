using ScripCardType;
using GameBase;

namespace PHZ
{
    /// <summary>
    /// One group of a winning hand: its cards, the name of its kind and its hu-xi.
    /// </summary>
    [EventQueueMessage("", "game", Channel = "game.phz")]
    public struct TSinglePaiXing
    {
        public TScripCardNo[] CardNos;
        public string CardTypeName;
        public int HuXiCount;
    }
}
