/*
 * Interaction settings of a server event: a title with its click link and hold flag, a list of
 * further buttons, and whether the event can be closed.
 */
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.ServerEvent
{
    public class ServerEventInteractionData
    {
        [CommField("interaction/title")]
        public string Title;

        [CommField("interaction/on-click")]
        public IHyperlink OnClick;

        [CommField("interaction/hold-event-when-click")]
        public bool IsHoldEventWhenClick;

        [CommField("interaction/buttons")]
        public ServerEventButtonData[] Buttons;

        [CommField("interaction/event-closeable")]
        public bool IsEventCloseable;
    }
}
