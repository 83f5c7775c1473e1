// Tests for Nornerio.Bamboo, Components.Parsers and the System extensions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Components.Parsers.Json;
using LitJson;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Network;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using Nornerio.Bamboo.PubSub;
using Nornerio.Bamboo.Pull.Api;
using Nornerio.Bamboo.ServerEvent;
using Robertluo;
using Xunit;
using EdnParser = Nornerio.Bamboo.Parsers.EdnParser.Parser;
using JsonParser = Nornerio.Bamboo.Parsers.JsonParser.Parser;

/// <summary>
/// Tests for the Bamboo JSON and EDN parsers, the hyperlink hub, the pull API, server events, the
/// pub/sub queue, stored item hubs and the helper extensions. The Point parser registered with
/// JsonSmartParser and the HttpProxy.CommDelegate set here are static and are not reset afterwards.
/// </summary>
public class NornerioBambooTests
{
    /// <summary>
    /// Target class for both parsers: each [CommField] names the namespaced key its field binds to.
    /// The second argument on level is the value the JSON test expects when that key is absent.
    /// </summary>
    public class Profile
    {
        [CommField("user/name")] public string name;
        [CommField("level/value", 1L)] public long level;
        [CommField("store/type")] public StoredItemType slot;
        [CommField("store/games")] public ServerGameType[] games;
        /// <summary>
        /// The pull pattern generated from this class leaves this set out, as the pull request test
        /// asserts; only the EDN test fills it, from a set literal.
        /// </summary>
        [CommField("user/tags")] public HashSet<string> tags;
    }

    /// <summary>
    /// Checks number conversion both ways: a whole JSON number read into a double, and an int
    /// written to EDN and read back.
    /// </summary>
    public class Measure
    {
        [CommField("measure/count")] public int count;
        [CommField("measure/ratio")] public double ratio;
    }

    /// <summary>
    /// Has no [CommField] members; it is read only through the custom parser registered in the
    /// JsonSmartParser test, one point from each two-element array.
    /// </summary>
    public class Point
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// Records each link's text and completes at once, so the hub test can see which links reached
    /// it. The hub refuses a second opener for the same link type.
    /// </summary>
    class TextOpener : AHyperlinkOpener<TextHyperlink>
    {
        public readonly List<string> Opened = new List<string>();

        public override Task<TextHyperlink> OpenAsync(TextHyperlink hyperlink)
        {
            Opened.Add(hyperlink.text);
            return Task.FromResult(hyperlink);
        }
    }

    /// <summary>
    /// Subscribes only to string topics, so the int published in the queue test reaches no handler
    /// and Seen stays at three entries.
    /// </summary>
    class Recorder : ISubscriber<string>
    {
        public readonly List<string> Seen = new List<string>();

        public Task HandleTopic(string topic)
        {
            Seen.Add(topic);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The untyped overload casts and forwards, so both paths add to the same list.
        /// </summary>
        public Task HandleTopic(object topic) => HandleTopic((string) topic);

        public IEnumerable<Type> GetSupportTopics() => new[] {typeof(string)};
    }

    [Fact]
    public void JsonParser_FillsCommFieldClass_AndFallsBackOnBadInput()
    {
        var parser = new JsonParser();
        // The enum value arrives as the namespaced text "store.type/halo", and each game entry is
        // keyword text taken from Kw.ServerGame.
        var p = parser.Parse<Profile>(
            "{\"user/name\":\"ann\",\"store/type\":\"store.type/halo\",\"store/games\":[\"" + Kw.ServerGame.PDK + "\"]}");
        Assert.Equal("ann", p.name);
        Assert.Equal(1L, p.level); // absent key: the attribute's default
        Assert.Equal(StoredItemType.halo, p.slot);
        Assert.Equal(new[] {ServerGameType.PDK}, p.games);

        // A field of the wrong JSON kind keeps its default; the rest of the object still parses.
        Assert.Equal(1L, parser.Parse<Profile>("{\"user/name\":\"bo\",\"level/value\":\"x\"}").level);
        // Not JSON, or not an object: TryParse gives false, Parse gives null.
        Assert.False(parser.TryParse("{not json", out Profile _));
        // An array is well-formed JSON but not an object, so it fails like broken text.
        Assert.False(parser.TryParse("[1,2]", out Profile _));
        Assert.Null(parser.Parse<Profile>("[1,2]"));
    }

    [Fact]
    public void EdnParser_ReadsEdnText_AndRejectsBadText()
    {
        var parser = new EdnParser();
        // The same fields as EDN keywords: the enum value is a keyword, and the set literal fills
        // the HashSet.
        var p = parser.Parse<Profile>(
            "{:user/name \"ann\" :level/value 7 :store/type :store.type/halo :store/games [:" + Kw.ServerGame.PDK +
            "] :user/tags #{\"a\" \"b\"}}");
        Assert.Equal("ann", p.name);
        Assert.Equal(7L, p.level);
        Assert.Equal(StoredItemType.halo, p.slot);
        Assert.Equal(new[] {ServerGameType.PDK}, p.games);
        Assert.True(p.tags.SetEquals(new[] {"a", "b"}));

        // Written back, the keyed members come out as the same EDN map.
        Assert.True(parser.TryObjectToEdn(p, out var edn));
        // The round trip is checked through the name alone.
        Assert.Equal(p.name, parser.Parse<Profile>(edn.ToString()).name);

        // An unclosed map makes TryParse return false, while "{:a}" makes Parse throw
        // FormatException instead of returning null as the JSON parser's Parse does.
        Assert.False(parser.TryParse("{:user/name \"ann\"", out Profile _));
        Assert.Throws<FormatException>(() => parser.Parse<Profile>("{:a}"));
        Assert.False(parser.TryParse("[1 2]", out Profile _));
    }

    [Fact]
    public void JsonParser_ReadsAWholeNumberIntoADoubleField()
    {
        // The ratio arrives as the whole number 3 and must still land in the double field.
        var m = new JsonParser().Parse<Measure>("{\"measure/count\":2,\"measure/ratio\":3}");
        Assert.Equal(3.0, m.ratio);
        Assert.Equal(2, m.count);
    }

    [Fact]
    public void EdnParser_WritesAnIntMemberAsANumber()
    {
        var parser = new EdnParser();
        // Count 7 is written as an EDN number and read back into the int field.
        Assert.True(parser.TryObjectToEdn(new Measure {count = 7, ratio = 0.5}, out var edn));
        var back = parser.Parse<Measure>(edn.ToString());
        Assert.Equal(7, back.count);
        Assert.Equal(0.5, back.ratio);
    }

    [Fact]
    public void JsonSmartParser_UsesRegisteredCustomParser_AndRefusesASecond()
    {
        // The delegate gets the parser and a point's array and reads elements 0 and 1 as ints. For
        // [[1,2],[3,4]] that gives (1,2) and (3,4), so the x values are 1 and 3.
        JsonSmartParser.RegisterCustomParser<Point>((parser, data) =>
            new Point {x = parser.Parse<int>(data[0]), y = parser.Parse<int>(data[1])});
        var points = JsonSmartParser.Parse<Point[]>("[[1,2],[3,4]]");
        Assert.Equal(new[] {1, 3}, points.Select(pt => pt.x));
        Assert.Equal(4, points[1].y);
        // A second registration for Point throws, and the first one stays in place.
        Assert.ThrowsAny<Exception>(() => JsonSmartParser.RegisterCustomParser<Point>((parser, data) => null));
        // An enum is written in the same namespaced form the JsonParser read for store/type.
        Assert.Equal("store.type/halo", JsonSmartParser.EnumToJsonString(StoredItemType.halo));
    }

    [Fact]
    public async Task HyperlinkParser_And_OpenerHub_OpenByLinkType()
    {
        var json = new JsonParser();
        // The hyperlink/type value chooses the link class: here a text link carrying "hello".
        var link = HyperlinkParser.ParseJson(json,
            JsonMapper.ToObject("{\"hyperlink/type\":\"hyperlink.type/text\",\"hyperlink/text\":\"hello\"}"));
        var fromEdn = HyperlinkParser.ParseEdn(new EdnParser(),
            Edn.Parse("{:hyperlink/type :hyperlink.type/url :hyperlink/url \"http://127.0.0.1/\"}"));
        Assert.Equal("http://127.0.0.1/", Assert.IsType<UrlHyperlink>(fromEdn).url);
        // An unknown link type gives null rather than throwing.
        Assert.Null(HyperlinkParser.ParseJson(json, JsonMapper.ToObject("{\"hyperlink/type\":\"hyperlink.type/nope\"}")));

        var hub = new HyperlinkOpenerHub();
        var opener = new TextOpener();
        hub.RegisterOpener(opener);
        Assert.True(hub.IsSupport(link));
        await hub.OpenAsync(link);
        Assert.Equal(new[] {"hello"}, opener.Opened);

        // No opener for the type: no task at all; a second opener for one type is refused.
        Assert.Null(hub.OpenAsync(fromEdn));
        // Openers are keyed by link type, so a second TextOpener is refused.
        Assert.ThrowsAny<Exception>(() => hub.RegisterOpener(new TextOpener()));
    }

    [Fact]
    public void HyperlinkPullList_HoldsEveryBindNameOfTheLinkTypes()
    {
        var pulled = HyperlinkPullBuilder.BuildEdnPullContent().Select(e => e.ToString()).ToList();
        // Gathers every [CommField] bind name on public fields of hyperlink types in
        // HyperlinkPullBuilder's namespace. ParseKw turns each one into keyword text so it
        // compares with the pull content.
        var bound = typeof(IHyperlink).Assembly.GetTypes()
            .Where(t => t.Namespace == typeof(HyperlinkPullBuilder).Namespace && typeof(IHyperlink).IsAssignableFrom(t))
            .SelectMany(t => t.GetFields())
            .SelectMany(f => f.GetCustomAttributes(typeof(CommFieldAttribute), false).Cast<CommFieldAttribute>())
            .Select(a => EdnHelper.ParseKw(a.GetBindName()).ToString()).Distinct().ToList();
        // One known name must be found, so an empty reflection result cannot pass the check below.
        Assert.Contains(":message/content-text", bound);
        Assert.Empty(bound.Except(pulled));
    }

    [Fact]
    public async Task PullRequest_GoesOverCommDelegate_AndParsesEdnAnswer()
    {
        string sentUrl = null, sentBody = null;
        KeyValuePair<string, string>[] sentHeaders = null;
        var answer = "{:user/name \"ann\" :level/value 3}";
        // The fake transport records the URL, body and headers and replies 200. It reads answer
        // when it runs, so changing answer later changes the reply.
        HttpProxy.CommDelegate = (url, method, data, headers, cookies, timeout) =>
        {
            sentUrl = url;
            sentBody = Encoding.UTF8.GetString(data);
            sentHeaders = headers;
            return Task.FromResult<IHttpResponse>(new HttpResponse(200, Encoding.UTF8.GetBytes(answer)));
        };
        // Accepting EDN is what puts "Accept: application/edn" on the request.
        var factory = new PullApiFactory("http://127.0.0.1:9/pull",
            accepter: new Accepter(AcceptType.Edn, new EdnParser()));

        var pull = EdnHelper.KwVector(new[] {"user/name", "level/value"});
        // The body combines op/name, the op/pull vector and the entries of the extra map; SetToken
        // becomes the Bearer header.
        var profile = await factory.Api(Edn.Kw("user", "property"), pull,
                Edn.MapOf(EdnHelper.KwStrPair("target/user", "ann")))
            .SetToken("t0")
            .Execute<Profile>();

        Assert.Equal("http://127.0.0.1:9/pull", sentUrl);
        Assert.Equal("{:op/name :user/property, :op/pull [:user/name :level/value], :target/user \"ann\"}", sentBody);
        Assert.Contains(new KeyValuePair<string, string>("Accept", "application/edn"), sentHeaders);
        Assert.Contains(new KeyValuePair<string, string>("Authorization", "Bearer t0"), sentHeaders);
        Assert.Equal("ann", profile.name);
        Assert.Equal(3L, profile.level);

        // The pull pattern built from [CommField] members; an unreadable answer fails the request.
        Assert.Equal("[:user/name :level/value :store/type :store/games]",
            EdnHelper.GeneratePullStrForSimpleFields<Profile>().ToString());
        // A truncated map, so the reply cannot be read.
        answer = "{:user/name";
        // The unreadable reply surfaces as InvalidCastException.
        await Assert.ThrowsAsync<InvalidCastException>(() =>
            factory.Api(Edn.Kw("user", "property"), pull, null).Execute<Profile>());
    }

    [Theory]
    [InlineData("{\"event/type\":\"big-win\",\"event/message\":\"hi\",\"event/money\":500}", typeof(ServerBigWinEventData))]
    [InlineData("{\"event/type\":\"prop-use\",\"event/message\":\"hi\",\"event/prop-id\":\"p1\"}", typeof(ServerPropEventData))]
    [InlineData("{\"event/type\":\"broadcast\",\"event/message\":\"hi\"}", typeof(ServerEventData))]
    [InlineData("{\"event/type\":\"no-such\",\"event/message\":\"hi\"}", typeof(ServerEventData))]
    public void ServerEventParser_PicksDataClassByType(string json, Type expected)
    {
        // event/type picks the data subclass; a plain broadcast and an unknown type both give the
        // base ServerEventData, with the message read in every case.
        var e = ServerEventParser.ParseJson(new JsonParser(), JsonMapper.ToObject(json));
        Assert.IsType(expected, e);
        Assert.Equal("hi", ((ServerEventData) e).Message);
        if (e is ServerBigWinEventData big)
        {
            // event/money 500 is read into winMoney as a long.
            Assert.Equal(500L, big.winMoney);
            Assert.Equal(ServerEventType.BigWin, big.Type);
        }
    }

    [Fact]
    public async Task PubQueue_DeliversInOrder_HeadFirst_AfterEnable()
    {
        var pubSub = new PubSub();
        var recorder = new Recorder();
        pubSub.Subscribe(recorder);
        var queue = pubSub.AttachPubQueue("bamboo-test");
        // Attaching under the same name returns the existing queue.
        Assert.Same(queue, pubSub.AttachPubQueue("bamboo-test"));

        // While the queue is disabled, queued topics wait and no subscriber sees them.
        queue.SetEnable(false);
        var first = queue.AddToTail("one");
        var second = queue.AddToTail("two");
        // Added last but put at the head, so "zero" is delivered first.
        var head = queue.AddToHead("zero");
        Assert.Empty(recorder.Seen);
        queue.SetEnable(true);
        // Each returned task completes once its topic has been delivered.
        await Task.WhenAll(first, second, head);
        Assert.Equal(new[] {"zero", "one", "two"}, recorder.Seen);

        await pubSub.Publish(42); // no subscriber for int
        pubSub.DetachPubQueue("bamboo-test");
        Assert.Equal(3, recorder.Seen.Count);
    }

    [Fact]
    public void StoredItemHubs_BuildItemsFromSeeds()
    {
        var parser = new JsonParser();
        // Keys name the item slots; each entry holds an optional created-at and a reward/store
        // seed.
        var hub = parser.Parse<StoredItemHub>(
            "{\"user/clothes-upper\":{\"entity/created-at\":5,\"reward/store\":{\"store/id\":\"c1\",\"store/name\":\"coat\"}}," +
            "\"user/halo-2\":{\"reward/store\":{\"store/id\":\"h2\",\"appearance/level\":3}}}");
        var items = hub.GetSafeItems().ToArray();
        // The "user/halo-2" key yields the halo type, with a UserHaloItemSeed that carries the
        // appearance level.
        Assert.Equal(new[] {StoredItemType.clothesUpper, StoredItemType.halo}, items.Select(i => i.Seed.Type));
        Assert.Equal("c1", Assert.IsType<UserSimpleItemSeed>(items[0].Seed).Id);
        // created-at 5 becomes CreatedMs; the halo entry has no created-at.
        Assert.Equal(5L, items[0].CreatedMs);
        var halo = Assert.IsType<UserHaloItemSeed>(items[1].Seed);
        Assert.Equal(("h2", 3L), (halo.Id, halo.AppearanceLevel));

        // One slot holds a single seed object and "user/honors" holds an array of them; the array
        // entry comes back as a UserHonorItemSeed.
        var seeds = parser.Parse<StoredItemSeedHub>(
            "{\"user/table-top-mat\":{\"store/id\":\"t1\"},\"user/honors\":[{\"store/id\":\"o1\"}]}")
            .GetSafeItemSeeds().ToArray();
        Assert.Equal(new[] {StoredItemType.tableTopMat, StoredItemType.honor}, seeds.Select(x => x.Type));
        Assert.Equal("t1", Assert.IsType<UserSimpleItemSeed>(seeds[0]).Id);
        Assert.Equal("o1", Assert.IsType<UserHonorItemSeed>(seeds[1]).Id);
    }

    [Fact]
    public void Utilities_EpochFormatterConverterTimeArray()
    {
        var t = new DateTime(2020, 1, 2, 3, 4, 5, 6, DateTimeKind.Utc);
        // The result counts milliseconds, so the 6 ms of the time appear as the trailing 006.
        Assert.Equal(1577934245006L, t.ToEpochTime());
        Assert.Equal(t, EpochTime.ToUtcDateTime(1577934245006L));

        // Elements are written JSON-like, joined by ", ", with null as a literal.
        Assert.Equal("[\"a\", 1, null]", new object[] {"a", 1, null}.Format());
        Assert.Equal("{\"k\": 2}", new Dictionary<string, int> {{"k", 2}}.Format());

        // "TRUE" is accepted in upper case, while "yes" is not a true value.
        Assert.True(Converter.ToBool("TRUE"));
        Assert.False(Converter.ToBool("yes"));
        // 255 becomes upper-case hex padded to four digits.
        Assert.Equal("00FF", 255.ToHexStr(4));
        Assert.Equal(255, Converter.HexStrToInt("ff"));
        // An "0x" prefix is not accepted.
        Assert.Throws<FormatException>(() => Converter.HexStrToInt("0xff"));

        // For 1 day, 0 hours, 5 minutes and 9 seconds, the zero hours part is left out and the
        // seconds do not appear.
        Assert.Equal("1天5分", TimeUtility.FriendlyShortTimeSpan(new TimeSpan(1, 0, 5, 9), 3));
        // Two hours plus 999 ms with 1 shows only the hours.
        Assert.Equal("2时", (2 * 3600 * 1000L + 999).ToTimeString(1));
        // Zero milliseconds gives an empty string.
        Assert.Equal("", 0L.ToTimeString());

        Array arr = new[] {"a", null};
        // A null element and an index past the end both return the default.
        Assert.Equal("d", arr.SafeGetWithDefault(1, "d"));
        Assert.Equal("d", arr.SafeGetWithDefault(5, "d"));
        Assert.Equal("a", arr.SafeGet<string>(9));
        // Returns an array with "b" appended after the existing elements.
        Assert.Equal(new[] {"a", null, "b"}, arr.Add("b"));
        // Copying one element from an empty array gives null.
        Assert.Null(new int[0].Copy<int>(1));
    }
}
