/*
 * Extension methods on PullApiFactory turn typed arguments into one EDN argument map. Each hands
 * that map, with a fixed operation keyword, to factory.Api, which returns a PullRequester that has
 * not been sent. Each method starts from an empty immutable F# map and adds one entry per supplied
 * argument, so optional arguments left null are absent from the map. Required arguments are
 * checked first and throw ArgumentNullException, and where string.IsNullOrEmpty is used an empty
 * string throws as well. The keywords are built once per class as static fields and reused by
 * every call.
 */
using Robertluo;
using System;
namespace Nornerio.Bamboo.Pull.Api.Extensions.Prop
{
    public static class PropExtensions
    {
        /// <summary>
        /// Operation keywords, each naming the server operation that one method below sends.
        /// </summary>
        static readonly Edn KW_PROP_USE = Edn.Kw("prop", "use");
        static readonly Edn KW_PROP_RECYCLE = Edn.Kw("prop", "recycle");
        static readonly Edn KW_PROP_USEABLE = Edn.Kw("prop", "useable");
        static readonly Edn KW_PROP_GENERATE = Edn.Kw("prop", "generate");
        static readonly Edn KW_PROP_PREPARE_BUY = Edn.Kw("prop", "prepare-buy");
        static readonly Edn KW_PROP_TRUSTY_PREPARE_BUY = Edn.Kw("prop", "trusty-prepare-buy");
        static readonly Edn KW_PROP_BUY = Edn.Kw("prop", "buy");
        static readonly Edn KW_PROP_TRANSFER = Edn.Kw("prop", "transfer");
        static readonly Edn KW_PROP_ACCEPT_TRANSFER = Edn.Kw("prop", "accept-transfer");

        /// <summary>
        /// Argument keys placed in the maps sent with the operations above.
        /// </summary>
        static readonly Edn KW_PROP_ID = Edn.Kw("prop","id");
        static readonly Edn KW_USER_NAME = Edn.Kw("user", "name");
        static readonly Edn KW_USE_CONTEXT = Edn.Kw("use", "context");
        static readonly Edn KW_RECYCLE_CONTEXT = Edn.Kw("recycle", "context");
        static readonly Edn KW_SEED_ID = Edn.Kw("seed", "id");
        static readonly Edn KW_PREPARE_TYPE = Edn.Kw("prepare", "type");
        static readonly Edn KW_TRADE_INFO = Edn.Kw("trade", "info");
        static readonly Edn KW_TRADE_ID = Edn.Kw("trade", "id");

        /// <summary>
        /// Sends prop/use with the prop's UUID and, when given, an arbitrary EDN use context, so
        /// PropUse(id) yields a map holding only the prop/id entry.
        /// </summary>
        public static PullRequester PropUse(this PullApiFactory factory, Guid propId, Edn useContext = null)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            // F# maps are immutable, so each Add returns a new map that must be reassigned to m.
            var m = Microsoft.FSharp.Collections.MapModule.Empty<Edn, Edn>().Add(KW_PROP_ID, Edn.NewEUuid(propId));
            if (useContext != null) m = m.Add(KW_USE_CONTEXT, useContext);
            // factory.Api only builds the requester, and nothing is sent until Execute is called
            // on the result.
            return factory.Api(KW_PROP_USE, Edn.NewEMap(m));
        }
        /// <summary>
        /// Same shape as PropUse, but the optional context goes under recycle/context and the
        /// operation is prop/recycle.
        /// </summary>
        public static PullRequester PropRecycle(this PullApiFactory factory, Guid propId, Edn recycleContext = null)
        {
            if(factory == null) throw new ArgumentNullException(nameof(factory));
            var m = Microsoft.FSharp.Collections.MapModule.Empty<Edn, Edn>().Add(KW_PROP_ID, Edn.NewEUuid(propId));
            if (recycleContext != null) m = m.Add(KW_RECYCLE_CONTEXT, recycleContext);
            return factory.Api(KW_PROP_RECYCLE, Edn.NewEMap(m));
        }
        /// <summary>
        /// A null user name sends an empty map, while an empty string is still added because only
        /// null is tested here.
        /// </summary>
        public static PullRequester PropUseable(this PullApiFactory factory, string userName = null)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            var m = Microsoft.FSharp.Collections.MapModule.Empty<Edn, Edn>();
            if (userName != null)
            {
                m = m.Add(KW_USER_NAME, Edn.NewEString(userName));
            }
            return factory.Api(KW_PROP_USEABLE, Edn.NewEMap(m));
        }
        /// <summary>
        /// Both user name and seed id are required. The map starts from the factory's shared empty
        /// map, which Add leaves unchanged because F# maps are immutable.
        /// </summary>
        public static PullRequester PropGenerate(this PullApiFactory factory, string userName, string seedId)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            if (string.IsNullOrEmpty(userName)) throw new ArgumentNullException(nameof(userName));
            if (string.IsNullOrEmpty(seedId)) throw new ArgumentNullException(nameof(seedId));
            var m = PullApiFactory.EMPTY_MAP.Item.Add(KW_USER_NAME, Edn.NewEString(userName))
                .Add(KW_SEED_ID, Edn.NewEString(seedId));
            return factory.Api(KW_PROP_GENERATE, Edn.NewEMap(m));
        }
        /// <summary>
        /// The seed id must be non-empty and prepareType non-null, and both always appear in the
        /// map.
        /// </summary>
        public static PullRequester PropPrepareBuy(this PullApiFactory factory, string seedId, Edn prepareType)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            if (string.IsNullOrEmpty(seedId)) throw new ArgumentNullException(nameof(seedId));
            if (prepareType == null) throw new ArgumentNullException(nameof(prepareType));
            var m = Microsoft.FSharp.Collections.MapModule.Empty<Edn, Edn>()
                        .Add(KW_SEED_ID, Edn.NewEString(seedId))
                        .Add(KW_PREPARE_TYPE, prepareType);
            return factory.Api(KW_PROP_PREPARE_BUY, Edn.NewEMap(m));
        }
        /// <summary>
        /// Sends the prop/trusty-prepare-buy operation, and with both arguments null the request
        /// carries an empty map.
        /// </summary>
        public static PullRequester PropTrustyPrepare(this PullApiFactory factory, Edn tradeInfo = null, Edn prepareType = null)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            var m = PullApiFactory.EMPTY_MAP.Item;
            if(tradeInfo != null){
                m = m.Add(KW_TRADE_INFO, tradeInfo);
            }
            if(prepareType != null)
            {
                m = m.Add(KW_PREPARE_TYPE, prepareType);
            }
            return factory.Api(KW_PROP_TRUSTY_PREPARE_BUY, Edn.NewEMap(m));
        }
        /// <summary>
        /// The trade id is optional: PropBuy("s1") sends only seed/id, while PropBuy("s1", g) also
        /// sends trade/id as the UUID g.
        /// </summary>
        public static PullRequester PropBuy(this PullApiFactory factory, string seedId, Guid? tradeId = null)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            if (string.IsNullOrEmpty(seedId)) throw new ArgumentNullException(nameof(seedId));
            var m = Microsoft.FSharp.Collections.MapModule.Empty<Edn, Edn>().Add(KW_SEED_ID, Edn.NewEString(seedId));
            if (tradeId != null){
                m = m.Add(KW_TRADE_ID, Edn.NewEUuid(tradeId.Value));
            }
            return factory.Api(KW_PROP_BUY, Edn.NewEMap(m));
        }
        /// <summary>
        /// Sends prop/transfer with only the prop's UUID.
        /// </summary>
        public static PullRequester PropTransfer(this PullApiFactory factory, Guid propId)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            var m = Microsoft.FSharp.Collections.MapModule.Empty<Edn, Edn>().Add(KW_PROP_ID, Edn.NewEUuid(propId));
            return factory.Api(KW_PROP_TRANSFER, Edn.NewEMap(m));
        }
        /// <summary>
        /// Same single-entry map as PropTransfer, sent under prop/accept-transfer.
        /// </summary>
        public static PullRequester PropAcceptTransfer(this PullApiFactory factory, Guid propId)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            var m = Microsoft.FSharp.Collections.MapModule.Empty<Edn, Edn>().Add(KW_PROP_ID, Edn.NewEUuid(propId));
            return factory.Api(KW_PROP_ACCEPT_TRANSFER, Edn.NewEMap(m));
        }
    }

    /// <summary>
    /// Builds user/property and user/update-property requests.
    /// </summary>
    public static class UserExtensions
    {
        /// <summary>
        /// Keywords for the two user operations and the keys of their argument maps.
        /// </summary>
        static readonly Edn KW_USER_PROPERTY = Edn.Kw("user", "property");
        static readonly Edn KW_USER_UPDATE_PROPERTY = Edn.Kw("user", "update-property");
        static readonly Edn KW_TARGET_USER = Edn.Kw("target", "user");
        static readonly Edn KW_USER_NAME = Edn.Kw("user", "name");
        static readonly Edn KW_USER_ADDRESSES = Edn.Kw("user", "addresses");
        static readonly Edn KW_USER_GAMES = Edn.Kw("user", "games");

        /// <summary>
        /// The target user is required, and empty strings throw ArgumentNullException too.
        /// </summary>
        public static PullRequester UserProperty(this PullApiFactory factory, string targetUser)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            if (string.IsNullOrEmpty(targetUser)) throw new ArgumentNullException(nameof(targetUser));
            var m = PullApiFactory.EMPTY_MAP.Item.Add(KW_TARGET_USER, Edn.NewEString(targetUser));
            return factory.Api(KW_USER_PROPERTY, Edn.NewEMap(m));
        }

        /// <summary>
        /// Every argument is optional and each is added only when present, so a call with none
        /// sends an empty map. Unlike PropUseable, an empty user name is skipped here rather than
        /// sent.
        /// </summary>
        public static PullRequester UserUpdateProperty(this PullApiFactory factory, string userName = null, Edn userAddresses = null, Edn userGames = null)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            var m = Microsoft.FSharp.Collections.MapModule.Empty<Edn, Edn>();
            if (!string.IsNullOrEmpty(userName))
            {
                m = m.Add(KW_USER_NAME, Edn.NewEString(userName));
            }
            if (userAddresses != null)
            {
                m = m.Add(KW_USER_ADDRESSES, userAddresses);
            }
            if (userGames != null)
            {
                m = m.Add(KW_USER_GAMES, userGames);
            }
            return factory.Api(KW_USER_UPDATE_PROPERTY, Edn.NewEMap(m));
        }
    }

    /// <summary>
    /// Builds seed/for-sale and seed/new requests.
    /// </summary>
    public static class SeedExtensions
    {
        /// <summary>
        /// Operation keywords for the two seed requests.
        /// </summary>
        static readonly Edn KW_SEED_FOR_SALE = Edn.Kw("seed", "for-sale");
        static readonly Edn KW_SEED_NEW = Edn.Kw("seed", "new");
        /// <summary>
        /// Built with a null namespace, unlike the other keywords in this file.
        /// </summary>
        static readonly Edn KW_OP_SEEDS = Edn.Kw(null, "seeds");

        /// <summary>
        /// Takes no arguments and passes the shared empty map directly.
        /// </summary>
        public static PullRequester SeedForSale(this PullApiFactory factory)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            return factory.Api(KW_SEED_FOR_SALE, PullApiFactory.EMPTY_MAP);
        }

        /// <summary>
        /// Without opSeeds the shared empty map is sent. Otherwise a one-entry map holding opSeeds
        /// under the seeds key is sent.
        /// </summary>
        public static PullRequester SeedNew(this PullApiFactory factory, Edn opSeeds = null)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            if (opSeeds == null) return factory.Api(KW_SEED_NEW, PullApiFactory.EMPTY_MAP);
            var m = PullApiFactory.EMPTY_MAP.Item.Add(KW_OP_SEEDS, opSeeds);
            return factory.Api(KW_SEED_NEW, Edn.NewEMap(m));
        }
    }

    /// <summary>
    /// Holds the system/info request, which takes no arguments.
    /// </summary>
    public static class SystemExtensions
    {
        static readonly Edn KW_SYSTEM_INFO = Edn.Kw("system", "info");

        /// <summary>
        /// Sends system/info with the shared empty map.
        /// </summary>
        public static PullRequester SystemInfo(this PullApiFactory factory)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            return factory.Api(KW_SYSTEM_INFO, PullApiFactory.EMPTY_MAP);
        }
    }

    /// <summary>
    /// Builds data/transact, data/entity-by-id and data/third requests.
    /// </summary>
    public static class DataExtensions
    {
        static readonly Edn KW_DATA_TRANSACT = Edn.Kw("data", "transact");
        static readonly Edn KW_DATA_ENTITY_BY_ID = Edn.Kw("data", "entity-by-id");
        static readonly Edn KW_DATA_THIRD = Edn.Kw("data", "third");

        /// <summary>
        /// Argument keys for the data operations. prop/id here is a separate field from the
        /// PropExtensions one with the same keyword.
        /// </summary>
        static readonly Edn KW_OP_TX_DATA = Edn.Kw("op", "tx-data");
        static readonly Edn KW_ENTITY_ID = Edn.Kw("entity", "id");
        static readonly Edn KW_THIRD_KEYS = Edn.Kw("third", "keys");
        static readonly Edn KW_PROP_ID = Edn.Kw("prop", "id");

        /// <summary>
        /// Transaction data is optional, and when it is null the operation is sent with an empty
        /// map.
        /// </summary>
        public static PullRequester DataTransact(this PullApiFactory factory, Edn txData = null)
        {
            if(factory == null) throw new ArgumentNullException(nameof(factory));
            var m = Microsoft.FSharp.Collections.MapModule.Empty<Edn, Edn>();
            if(txData != null)
            {
                m = m.Add(KW_OP_TX_DATA, txData);
            }
            return factory.Api(KW_DATA_TRANSACT, Edn.NewEMap(m));
        }

        /// <summary>
        /// The entity id may be any EDN value and is placed in the map as given.
        /// </summary>
        public static PullRequester DataEntityById(this PullApiFactory factory, Edn entityId)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            if (entityId == null) throw new ArgumentNullException(nameof(entityId));
            var m = PullApiFactory.EMPTY_MAP.Item.Add(KW_ENTITY_ID, entityId);
            return factory.Api(KW_DATA_ENTITY_BY_ID, Edn.NewEMap(m));
        }

        /// <summary>
        /// thirdKeys is required, and propId, when present, is added as a UUID under prop/id.
        /// </summary>
        public static PullRequester DataThird(this PullApiFactory factory, Edn thirdKeys, Guid? propId = null)
        {
            if(factory == null) throw new ArgumentNullException(nameof(factory));
            if(thirdKeys == null) throw new ArgumentNullException(nameof(thirdKeys));
            var m = PullApiFactory.EMPTY_MAP.Item.Add(KW_THIRD_KEYS, thirdKeys);
            if(propId !=null)
            {
                m = m.Add(KW_PROP_ID, Edn.NewEUuid(propId.Value));
            }
            return factory.Api(KW_DATA_THIRD, Edn.NewEMap(m));
        }
    }
}
