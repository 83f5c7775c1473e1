/*
 * Wraps one API query with its own executer. The accepter, logger and transport come from the
 * factory, while token, timeout, validator, pull pattern and batching are set per requester
 * through chainable setters that change this instance and return it. Execute sends the query once
 * per call, and Execute<T> also parses the body with the accepter's parser. Instances are built
 * only through the internal constructor.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Nornerio.Bamboo.Network;
using Nornerio.Bamboo.Debug;
using Robertluo;

namespace Nornerio.Bamboo.Pull.Api
{
    public class PullRequester
    {
        public IApiQuery Query {get;private set;}
        public IAccepter Accepter {get;private set;}
        public ILogger Logger {get;private set;}
        /// <summary>
        /// Created per requester, so tokens and timeouts set here never reach other requesters from
        /// the same factory.
        /// </summary>
        PullExecuter Executer {get;}

        internal PullRequester(Uri uri, Edn.EKeyword op, Edn.EVector pull, Edn.EMap args, IAccepter accepter, ILogger logger, RequestDelegate requestDelegate)
        {
            Query = new ApiQuery(op, pull, args);
            Accepter = accepter;
            Logger = logger;
            Executer = new PullExecuter(){
                Uri = uri,
                RequestDelegate = requestDelegate, 
                Logger = logger
            };
        }

        /// <summary>
        /// The first argument is the overall timeout and the second the connection timeout, while
        /// HttpTimeoutOption takes the connection timeout first. SetTimeout(10000, 3000) therefore
        /// gives a 3 s connect timeout and a 10 s overall timeout.
        /// </summary>
        public PullRequester SetTimeout(int timeoutMillisecond, int connectionTimeoutMillisecond)
        {
            return SetTimeout(new HttpTimeoutOption(TimeSpan.FromMilliseconds(connectionTimeoutMillisecond), TimeSpan.FromMilliseconds(timeoutMillisecond)));
        }

        public PullRequester SetTimeout(HttpTimeoutOption timeoutOption)
        {
            if (timeoutOption == null) throw new ArgumentNullException(nameof(timeoutOption));
            // Stores a new option built from the given one's fields rather than the caller's
            // instance.
            Executer.TimeoutOption = new HttpTimeoutOption(timeoutOption.connectTimeout, timeoutOption.timeout);
            return this;
        }

        public PullRequester SetToken(string token)
        {
            Executer.Token = token;
            return this;
        }

        public PullRequester SetResponseValidator(Func<IHttpResponse, bool> validator)
        {
            Executer.ResponseValidator = validator;
            return this;
        }

        public PullRequester SetPull(Edn.EVector pull)
        {
            if (pull == null) throw new ArgumentNullException(nameof(pull));
            Query.Pull = pull;
            return this;
        }

        /// <summary>
        /// Replaces this requester's query with the result of batching it with the other's query.
        /// Only this requester's executer settings are used when it runs.
        /// </summary>
        public PullRequester Batch(PullRequester other)
        {
            Query = Query.Batch(other.Query);
            return this;
        }

        /// <summary>
        /// Same replacement, with null passed as the other query.
        /// </summary>
        public PullRequester Batch()
        {
            Query = Query.Batch(null);
            return this;
        }

        [Obsolete("using SetPull and Execute instead.")]
        public Task<string> Pull(Edn pullOpt)
        {
            // A pull that is not an EDN vector becomes null here, and SetPull then throws
            // ArgumentNullException.
            SetPull(pullOpt as Edn.EVector);
            return Execute();
        }
        [Obsolete("using SetPull and Execute instead.")]
        public Task<string> Pull(string str)
        {
            return Pull(Edn.Parse(str));
        }

        [Obsolete("using SetPull and Execute instead.")]
        public async Task<T> Pull<T>(Edn pullOpt)
        {
            var resJson = await Pull(pullOpt);
            T responseObject;
            // A response the parser rejects raises InvalidCastException carrying the raw response
            // text.
            if (!Accepter.Parser.TryParse<T>(resJson, out responseObject))
            {
                throw new InvalidCastException("Fail to parse response - " + resJson);
            }
            return responseObject;
        }
        [Obsolete("using SetPull and Execute instead.")]
        public Task<T> Pull<T>(string str)
        {
            return Pull<T>(Edn.Parse(str));
        }

        public Task<string> Execute()
        {
            // The accept type picks the request headers, and Execute<T> reads the reply with the
            // parser from the same accepter.
            return Executer.Execute(Accepter.AcceptType, Query);
        }

        public async Task<T> Execute<T>()
        {
            var resStr = await Execute();
            T res;
            if (!Accepter.Parser.TryParse<T>(resStr, out res))
            {
                throw new InvalidCastException("Fail to parse response - " + resStr);
            }
            return res;
        }

        List<KeyValuePair<string, string>> GetAcceptHeaders(AcceptType acceptType)
        {
            switch (acceptType)
            {
                case AcceptType.Json:
                    return new List<KeyValuePair<string, string>>(){ new KeyValuePair<string, string>("Content-Type", "application/edn"), new KeyValuePair<string, string>("Accept", "application/json") };
                case AcceptType.Edn:
                    return new List<KeyValuePair<string, string>>(){ new KeyValuePair<string, string>("Content-Type", "application/edn"), new KeyValuePair<string, string>("Accept","application/edn") };
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
