// Tests for the server events (src/Components/ServerEvent).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Components.GlobalScene;
using Components.Parsers.Json;
using Components.ServerEvent;
using Nornerio.Bamboo.PubSub;
using Nornerio.Bamboo.ServerEvent;
using Xunit;

public class GlobalServerEventTests
{
    /// <summary>
    /// Collects the broadcast models the pub/sub delivers; GetSupportTopics names its only topic
    /// type and the untyped HandleTopic forwards by cast.
    /// </summary>
    class BroadcastBanner : ISubscriber<BroadcastView.Model>
    {
        public readonly List<BroadcastView.Model> Shown = new List<BroadcastView.Model>();

        public Task HandleTopic(BroadcastView.Model topic)
        {
            Shown.Add(topic);
            return Task.CompletedTask;
        }

        public Task HandleTopic(object topic) => HandleTopic((BroadcastView.Model) topic);

        public IEnumerable<Type> GetSupportTopics()
        {
            yield return typeof(BroadcastView.Model);
        }
    }

    [Fact]
    public void ABroadcastFromTheEventStreamReachesTheBroadcastBannerWithItsRepeatCount()
    {
        // As App.Init registers it, so the stream's JSON reads as server events; taken off again
        // below, so that an App.Init later in the run can register it.
        var parsers = (System.Collections.IDictionary) typeof(Nornerio.Bamboo.Parsers.JsonParser.Parser)
            .GetField("customParsers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .GetValue(JsonSmartParser.Parser);
        // Registration happens only when absent, and the finally removes it only in that case, so
        // a parser registered before this test stays in place.
        var registered = parsers.Contains(typeof(IServerEvent));
        if (!registered) JsonSmartParser.RegisterCustomParser<IServerEvent>(ServerEventParser.ParseJson);
        var pub = new PubSub();
        var banner = new BroadcastBanner();
        pub.Subscribe(banner);
        // Built with null for its first two arguments; the models it produces reach the banner
        // through a SeqQueue over pub.
        var controller = new ServerEventController(null, null, new SeqQueue(pub));
        try
        {
            ((UniRx.ISubject<string>) ServerEventCommNew.EventsJsonString).OnNext(
                "{\"event/type\":\"broadcast\",\"event/message\":\"server restarts at noon\",\"event/show\":{\"show/times\":3}}");

            // The banner is checked right after OnNext with no waiting, so parsing and publishing
            // have run by the time OnNext returns.
            var shown = Assert.Single(banner.Shown);
            Assert.Equal("server restarts at noon", shown.message);
            // The JSON's "show/times" value of 3 becomes the banner's cycleCount.
            Assert.Equal(3, shown.cycleCount);
        }
        finally
        {
            // Disposed even when an assert fails, since EventsJsonString is reached through its
            // type and outlives this test.
            controller.Dispose();
            if (!registered) parsers.Remove(typeof(IServerEvent));
        }
    }

    [Fact]
    public void ABroadcastWithoutShowSettingsStillReachesTheBanner()
    {
        var parsers = (System.Collections.IDictionary) typeof(Nornerio.Bamboo.Parsers.JsonParser.Parser)
            .GetField("customParsers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .GetValue(JsonSmartParser.Parser);
        var registered = parsers.Contains(typeof(IServerEvent));
        // Same register-only-if-absent step as the test above, undone in the finally under the
        // same condition.
        if (!registered) JsonSmartParser.RegisterCustomParser<IServerEvent>(ServerEventParser.ParseJson);
        var pub = new PubSub();
        var banner = new BroadcastBanner();
        pub.Subscribe(banner);
        var controller = new ServerEventController(null, null, new SeqQueue(pub));
        try
        {
            ((UniRx.ISubject<string>) ServerEventCommNew.EventsJsonString).OnNext(
                "{\"event/type\":\"broadcast\",\"event/message\":\"maintenance tonight\"}");

            // An event without "event/show" is still parsed and shown with its message.
            Assert.Equal("maintenance tonight", Assert.Single(banner.Shown).message);
        }
        finally
        {
            controller.Dispose();
            // Only a parser this test added is removed, leaving the dictionary as it was found.
            if (!registered) parsers.Remove(typeof(IServerEvent));
        }
    }
}
