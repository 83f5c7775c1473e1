/*
 * Holds the endpoint, logger, transport delegate and accepter, and copies them into each
 * PullRequester it creates. The chaining setters therefore affect only requesters created after
 * they run.
 */
using System;
using Nornerio.Bamboo.Network;
using Nornerio.Bamboo.Debug;
using Nornerio.Bamboo.Pull;
using Nornerio.Bamboo.Parsers.JsonParser;
using Robertluo;
using Microsoft.FSharp.Collections;

namespace Nornerio.Bamboo.Pull.Api
{
    public class PullApiFactory
    {
        /// <summary>
        /// Shared empty argument map substituted when args are null. Because F# maps are immutable,
        /// callers that Add to its Item get new maps and this one stays empty.
        /// </summary>
        internal static readonly Edn.EMap EMPTY_MAP = Edn.NewEMap(MapModule.Empty<Edn, Edn>()) as Edn.EMap;
        public Uri Uri { get; private set; }
        public ILogger Logger { get; private set; }
        public RequestDelegate RequestDelegate { get; private set; }
        public IAccepter Accepter { get; private set; }

        public PullApiFactory(string url, ILogger logger = null, RequestDelegate requestDelegate = null, IAccepter accepter = null)
        {
            // System.Uri throws on a null or malformed url, so a bad address fails at
            // construction.
            Uri = new System.Uri(url);
            Logger = logger ?? new NullLogger();
            RequestDelegate = requestDelegate ?? HttpProxy.CommDelegate;
            Accepter = accepter ?? new Accepter(AcceptType.Json, new Parser());
        }

        public PullApiFactory SetRequestDelegate(RequestDelegate requestDelegate)
        {
            RequestDelegate = requestDelegate;
            return this;
        }

        public PullApiFactory SetAccepter(IAccepter accepter)
        {
            Accepter = accepter;
            return this;
        }

        public PullRequester Api(Edn op, Edn pull, Edn args)
        {
            if (op == null) throw new ArgumentNullException(nameof(op));
            // Only a null op is rejected. The as casts turn an op or pull of another Edn case into
            // null, and args of another case into the empty map.
            return new PullRequester(Uri, op as Edn.EKeyword, pull as Edn.EVector, args as Edn.EMap ?? EMPTY_MAP, Accepter, Logger, RequestDelegate);
        }

        public PullRequester Api(IApiQuery q)
        {
            if (q == null) throw new ArgumentNullException(nameof(q));
            return new PullRequester(Uri, q.Op, q.Pull, q.Args ?? EMPTY_MAP, Accepter, Logger, RequestDelegate);
        }

        public PullRequester Api(Edn op, Edn args)
        {
            if (op == null) throw new ArgumentNullException(nameof(op));
            return new PullRequester(Uri, op as Edn.EKeyword, null, args as Edn.EMap ?? EMPTY_MAP, Accepter, Logger, RequestDelegate);
        }
    }
}
