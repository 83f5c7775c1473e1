/*
 * A button attached to a server event: its title, its click hyperlink and whether the event is
 * held when it is clicked, each mapped by its CommField key.
 */
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.ServerEvent
{
    public class ServerEventButtonData
    {
        [CommField("button/title")]
        public string Title;

        [CommField("button/on-click")]
        public IHyperlink OnClick;

        [CommField("button/hold-event-when-click")]
        public bool IsHoldEventWhenClick;
    }
}
