// Stand-in for BestHTTP (BestHTTP.ServerSentEvents.Message): one event read from a text/event-stream.
using System;

namespace BestHTTP.ServerSentEvents
{
    public sealed class Message
    {
        public string Id { get; internal set; }
        public string Event { get; internal set; }
        public string Data { get; internal set; }
        public TimeSpan Retry { get; internal set; }

        public override string ToString() => $"\"{Event}\": \"{Data}\"";
    }
}
