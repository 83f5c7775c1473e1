/*
 * Builds and runs pull-style requests against a property service through one shared
 * PullApiFactory. Most public methods set pull keys, a timeout and often a status-200 validator on
 * a PullRequester. They then run it either directly with a caller token or none, or through
 * ExecWithToken, which first fetches a root token. Batch folds several requesters into one for
 * multi-entity reads. Use and recycle chain two token requests, the property action and then a
 * reread of the user's property info, and emit both results as one tuple.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UniRx;
using GameBase.Http;
using Robertluo;
using static Robertluo.Edn;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Network;
using Nornerio.Bamboo.Pull.Api;
using Nornerio.Bamboo.Pull.Api.Extensions.Prop;
using Nornerio.Bamboo.Pull.Error;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using Plugins.Utils;
using Components.Pay;
using Components.Parsers.Json;

namespace Components.Prop.Comm
{
    public static class PropComm
    {
        /// <summary>
        /// Lets callers choose a factory endpoint through Api without reaching the private factory
        /// itself.
        /// </summary>
        public delegate PullRequester RequesterBuilder(PullApiFactory apiFactory);
        /// <summary>
        /// Only the path of the fixed URI is kept and appended to the PROP_SERVER environment
        /// value, or to a loopback http host when that variable is unset, so the host changes per
        /// environment while the path stays fixed; it is read once, at type initialization.
        /// </summary>
        private static readonly string apiUrl = (Environment.GetEnvironmentVariable("PROP_SERVER") ?? "http://127.0.0.1") + new Uri("https://prop.service.example/newprop/").AbsolutePath;

        // 请求超时必须要比长轮询超时时间短，否则长轮询会阻塞请求超时逻辑无法被触发
        public static readonly HttpTimeoutOption longTimeoutOption = new HttpTimeoutOption(TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(10));
        /// <summary>
        /// Same first value as the long option but a 5 second second value; single-entity reads and
        /// mutating calls use this one, while list and batch pulls use the long one.
        /// </summary>
        public static readonly HttpTimeoutOption shortTimeoutOption = new HttpTimeoutOption(TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(5));
        #region private
        /// <summary>
        /// Static initializers run in textual order, so apiUrl above is already set when this
        /// factory is built; every method in this class shares this one instance.
        /// </summary>
        private static readonly PullApiFactory _apiFactory = new PullApiFactory(
                apiUrl,
                new DebugLogger(),
                HttpProxy.CommDelegate,
                new Accepter(AcceptType.Json, JsonSmartParser.Parser)
            );
        #endregion
        /// <summary>
        /// Cold: nothing is sent until subscription, and each subscription fetches a token, sets it
        /// on the requester and awaits execution, emitting the result and completing, or forwarding
        /// an error from either the token fetch or the request.
        /// </summary>
        public static IObservable<T> ExecWithToken<T>(this PullRequester requester)
        {
            return Observable.Create<T>(obs =>
            {
                // Returning the token subscription means disposing the outer subscription stops
                // waiting for a token, but a request already started is not cancelled by it.
                return RootTokenComm.GetToken()
                .Subscribe(async (t) =>
                {
                    // The lambda is async, so an exception thrown after the await would not reach
                    // the observer without this catch.
                    try
                    {
                        var retVal = await requester.SetToken(t).Execute<T>();
                        obs.OnNext(retVal);
                        obs.OnCompleted();
                    }
                    catch (Exception e)
                    {
                        obs.OnError(e);
                    }
                }, obs.OnError);
            });
        }

        /// <summary>
        /// Passed to SetResponseValidator; any other status, such as 201 or 204, counts as a failed
        /// response.
        /// </summary>
        public static bool RespCode200Validator(IHttpResponse response)
        {
            return response.GetStatusCode() == 200;
        }

        /// <summary>
        /// 广场页面-获得所有可以购买的道具
        /// </summary>
        public static PullRequester GetAllPropertySeedsForSale()
        {
            // Returns the requester unexecuted, so the caller can add a token, timeout or
            // validator, or batch it with others.
            return _apiFactory.SeedForSale().SetPull(PropertySeed.AllKeysToPull());
        }

        public static IObservable<PropertySeed[]> GetAllPropertySeedsForSale(string token)
        {
            // Runs with the root token, long timeout and 200 check, and deserializes the body as
            // an array of seeds.
            return _apiFactory.SeedForSale()
            .SetResponseValidator(RespCode200Validator)
            .SetTimeout(longTimeoutOption)
            .SetPull(PropertySeed.AllKeysToPull()).ExecWithToken<PropertySeed[]>();
        }

        public static PullRequester GetSystemInfoRequester()
        {
            // The as cast yields null rather than throwing if the generated pull spec is not a
            // vector.
            return _apiFactory.SystemInfo().SetPull(EdnHelper.GeneratePullStr<SystemInfo>(false) as EVector);
        }

        public static IObservable<SystemInfo> GetSystemInfo()
        {
            // Runs with no token set, and moves the result onto the main thread.
            return GetSystemInfoRequester()
            .SetResponseValidator(RespCode200Validator)
            .SetTimeout(longTimeoutOption)
            .Execute<SystemInfo>()
            .ToObservable()
            .ObserveOnMainThread();
        }

        public static IObservable<PropertySeed> GetSeed(string seedId)
        {
            // The seed/id pair is unpacked into a lookup vector identifying one entity; no status
            // validator and no token are set here.
            return _apiFactory.DataEntityById(VecOf(SeedIdKeyValues(seedId).Unpack()))
            .SetTimeout(shortTimeoutOption)
            .Pull<PropertySeed>(PropertySeed.AllKeysToPull()).ToObservable()
            .ObserveOnMainThread();
        }

        public static IObservable<PropertySeed[]> GetSeeds(string[] seedIds)
        {
            // Select is lazy, so the requesters are only built when Batch enumerates them; a null
            // array throws ArgumentNullException here.
            var allReqs = seedIds.Select(seedId =>
            {
                return _apiFactory.DataEntityById(VecOf(SeedIdKeyValues(seedId).Unpack()))
                .SetPull(PropertySeed.AllKeysToPull());
            });
            var batch = Batch(allReqs);
            // Empty input makes Batch return null, so an empty array is emitted with no network
            // call.
            if (batch == null) return Observable.Return(new PropertySeed[0]).ObserveOnMainThread();
            return batch
            .SetTimeout(longTimeoutOption).ExecWithToken<PropertySeed[]>()
            .ObserveOnMainThread();
        }

        public static IObservable<RespWithError<Property>> Buy(string seedId, PayTrade payTrade)
        {
            // A null trade sends a null Guid; a tradeId that is not a Guid throws FormatException
            // while the request is being built, before any observable exists.
            return _apiFactory
            .PropBuy(seedId, payTrade != null ? (Guid?)Guid.Parse(payTrade.tradeId) : null)
            .SetTimeout(shortTimeoutOption)
            .SetPull(Property.AllKeysToPull())
            .ExecWithToken<string>()
            .Select(RespWithError<Property>.SafeParse);
        }

        public static IObservable<RespWithError<PayTrade>> CreateTrade(string seedId)
        {
            // Yields a PayTrade whose tradeId is of the kind Buy parses as a Guid.
            return _apiFactory
            .PropPrepareBuy(seedId, Kw("trade", "new"))
            .SetTimeout(shortTimeoutOption)
            .SetPull(PayTrade.AllKeysToPull() as EVector)
            .ExecWithToken<string>()
            .Select(RespWithError<PayTrade>.SafeParse);
        }

        /// <summary>
        /// 获得所有可以转赠或者使用的道具
        /// </summary>
        public static PullRequester GetUseablePropertiesRequester()
        {
            // Built without token or timeout; GetUseableProperties adds them.
            return _apiFactory.PropUseable(null)
            .SetPull(Property.AllKeysToPull());
        }

        public static IObservable<Property[]> GetUseableProperties(string token)
        {
            // Uses the token passed in rather than the root token, with the long timeout.
            return GetUseablePropertiesRequester()
            .SetToken(token)
            .SetTimeout(longTimeoutOption)
            .SetResponseValidator(RespCode200Validator)
            .Execute<Property[]>()
            .ToObservable()
            .ObserveOnMainThread();
        }

        #region API Tool
        public static PullRequester Api(RequesterBuilder requesterBuilder)
        {
            // Gives callers any factory endpoint while the factory stays private.
            return requesterBuilder(_apiFactory);
        }
        /// <summary>
        /// The same batch, for requesters listed one by one.
        /// </summary>
        public static PullRequester Batch(params PullRequester[] requesters)
        {
            // The cast makes this call bind to the IEnumerable overload; without it the params
            // overload would be chosen again and recurse forever.
            return Batch((IEnumerable<PullRequester>) requesters);
        }

        public static PullRequester Batch(IEnumerable<PullRequester> requesters)
        {
            // Nulls are dropped, the first requester starts a batch with Batch(), and each later
            // one is appended; for [a, null, b] this is a.Batch().Batch(b). Empty or all-null
            // input yields null, which callers test for.
            return requesters.Where(r => r != null).Aggregate(default(PullRequester), (acc, r) => acc == null ? r.Batch() : acc.Batch(r));
        }
        #endregion

        /// <summary>
        /// Both requests are built up front, but the user-info read runs only after the property
        /// action emits; a bad propId throws FormatException before any request.
        /// </summary>
        public static IObservable<(Property, UserPropInfo)> UsePropertyWithEffect(string selfName, Property prop, string addressId = null, string phoneNumber = null, string nickName = null, string optionName = null)
        {
            var propId = prop.propId;
            // Only non-empty arguments become context entries.
            var ctx = GetPreProcessContextValue(addressId, phoneNumber, nickName, optionName);
            var pullUpdatePropReq = _apiFactory.PropUse(System.Guid.Parse(propId), ctx)
                .SetPull(Property.NewInfoKeysToPullWhenUse(prop) as EVector);
            var pullUserPropertyReq = _apiFactory.UserProperty(selfName).SetPull(BuildUserPropInfoPullContent(storedItemOnly: false));

            // Both lambdas capture this one tuple, so Item1 set after the first response is still
            // there when Item2 is filled and the tuple is emitted.
            var retVal = (default(Property), default(UserPropInfo));
            return ExecWithToken<Property>(pullUpdatePropReq.SetTimeout(shortTimeoutOption)
                   .SetResponseValidator(RespCode200Validator)).ParseNot200ExceptionAsErrorRespException()
                        .Then(respProp =>
                        {
                            retVal.Item1 = respProp;
                            return ExecWithToken<UserPropInfo>(pullUserPropertyReq
                                .SetTimeout(shortTimeoutOption)
                                .SetResponseValidator(RespCode200Validator))
                                    .ParseNot200ExceptionAsErrorRespException()
                                    .Select(respUserPropInfo =>
                                    {
                                        retVal.Item2 = respUserPropInfo;
                                        return retVal;
                                    });
                        });
        }

        /// <summary>
        /// Empty strings are treated like null, so with no values the result is an empty EDN map.
        /// </summary>
        private static Edn GetPreProcessContextValue(string addressId, string phoneNumber, string nickName, string optionName = null)
        {
            var pairs = new List<Pair>();
            if (!string.IsNullOrEmpty(addressId))
            {
                // The address id is sent as a UUID value, while the other fields are sent as EDN
                // strings.
                pairs.Add(new Pair(PullKeys.KwAddressId, addressId.ToEUUID()));
            }
            if (!string.IsNullOrEmpty(phoneNumber))
            {
                pairs.Add(new Pair(PullKeys.KwPhoneRedeemPhoneNumber, phoneNumber.ToEString()));
            }
            if (!string.IsNullOrEmpty(nickName))
            {
                pairs.Add(new Pair(PullKeys.KwUserNickName, nickName.ToEString()));
            }
            if (!string.IsNullOrEmpty(optionName))
            {
                pairs.Add(new Pair(PullKeys.KwOptionName, optionName.ToEString()));
            }

            var ctxKv = pairs.ToArray();
            return MapOf(ctxKv);
        }

        /// <summary>
        /// Same two-step flow as UsePropertyWithEffect, but it calls the recycle endpoint, pulls
        /// the recycle keys and passes no option name.
        /// </summary>
        public static IObservable<(Property, UserPropInfo)> RecycleProperty(string selfName, Property prop, string addressId = null, string phoneNumber = null, string nickName = null)
        {
            var propId = prop.propId;
            var ctx = GetPreProcessContextValue(addressId, phoneNumber, nickName);
            var pullUpdatePropReq = _apiFactory.PropRecycle(System.Guid.Parse(propId), ctx)
                .SetPull(Property.NewInfoKeysToPullWhenRecycle(prop) as EVector);
            var pullUserPropertyReq = _apiFactory.UserProperty(selfName).SetPull(BuildUserPropInfoPullContent(storedItemOnly: false));

            var retVal = (default(Property), default(UserPropInfo));
            return ExecWithToken<Property>(pullUpdatePropReq.SetTimeout(shortTimeoutOption)
                   .SetResponseValidator(RespCode200Validator)).ParseNot200ExceptionAsErrorRespException()
                        .Then(respProp =>
                        {
                            retVal.Item1 = respProp;
                            return ExecWithToken<UserPropInfo>(pullUserPropertyReq
                                .SetTimeout(shortTimeoutOption)
                                .SetResponseValidator(RespCode200Validator))
                                    .ParseNot200ExceptionAsErrorRespException()
                                    .Select(respUserPropInfo =>
                                    {
                                        retVal.Item2 = respUserPropInfo;
                                        return retVal;
                                    });
                        });
        }

        /// <summary>
        /// Runs with the caller's token and no status validator, and its result goes through
        /// SafeParse.
        /// </summary>
        public static IObservable<RespWithError<Property>> TransferProperty(string token, string propId)
        {
            var pullUpdatePropReq = _apiFactory.PropTransfer(System.Guid.Parse(propId))
                .SetToken(token)
                .SetTimeout(shortTimeoutOption)
                .Pull(Property.AllKeysToPull());
            // The main-thread switch comes before SafeParse, so parsing runs on the main thread.
            return pullUpdatePropReq.ToObservable().ObserveOnMainThread().Select(RespWithError<Property>.SafeParse);
        }

        public static IObservable<RespWithError<Property>> AcceptTransferedProperty(string token, string propId)
        {
            // Same shape as TransferProperty, aimed at the accept endpoint.
            var pullUpdatePropReq = _apiFactory.PropAcceptTransfer(System.Guid.Parse(propId))
                .SetToken(token)
                .SetTimeout(shortTimeoutOption)
                .Pull(Property.AllKeysToPull());
            return pullUpdatePropReq.ToObservable().ObserveOnMainThread().Select(RespWithError<Property>.SafeParse);
        }

        public static IObservable<Property> GetProperty(string propId)
        {
            // Looks the property up by a vector of the prop/id keyword and its UUID.
            var pullUpdatePropReq = _apiFactory.DataEntityById(VecOf(EdnHelper.ToKw("prop/id"), Edn.NewEUuid(System.Guid.Parse(propId))))
                .SetResponseValidator(RespCode200Validator)
                .SetTimeout(shortTimeoutOption)
                .Pull<Property>(Property.AllKeysToPull());
            return pullUpdatePropReq.ToObservable().ObserveOnMainThread();
        }

        public static IObservable<string> GetPropertyRedPacketUrl(string propId)
        {
            // Asks the third-party data endpoint for one key, and the result is projected down to
            // that URL string.
            var pullReq = _apiFactory.DataThird(EdnHelper.WrapVec(PullKeys.KwWechatAuthUrl), System.Guid.Parse(propId))
                .SetResponseValidator(RespCode200Validator)
                .SetTimeout(shortTimeoutOption).SetPull(EdnHelper.WrapVec(PullKeys.KwWechatAuthUrl) as EVector).ExecWithToken<PropertyThirdData>()
                .Select(x => x.wechatAuthUrl);
            // The error conversion is applied after the projection, so it sees failures from both
            // the token fetch and the request.
            return pullReq.ParseNot200ExceptionAsErrorRespException<string>();
        }
        public static IObservable<Property> GetPropertyFullInfo(Property prop)
        {
            // Pulls only the keys relevant to using this property, then UpdateNewInfoWhenUse
            // merges the response into the given property.
            var pullUpdatePropReq = _apiFactory.DataEntityById(VecOf(EdnHelper.ToKw("prop/id"), Edn.NewEUuid(Guid.Parse(prop.propId))))
            .SetResponseValidator(RespCode200Validator)
            .SetTimeout(shortTimeoutOption)
            .Pull<Property>(Property.NewInfoKeysToPullWhenUse(prop));
            return pullUpdatePropReq.ToObservable().ObserveOnMainThread().Select(prop.UpdateNewInfoWhenUse);
        }

        #region UserPropInfo
        private static EVector BuildUserPropInfoPullContent(bool storedItemOnly)
        {
            // With storedItemOnly, the pull is user/name followed by the stored-item keys;
            // otherwise it is every UserPropInfo key, which use and recycle always request.
            return (storedItemOnly ? EdnHelper.KwVector(new[] { "user/name" }, EdnHelper.UnpackVec(StoredItemHub.AllKeysToPull())) : UserPropInfo.AllKeysToPull()) as EVector;
        }
        public static PullRequester GetUserPropInfoRequester(bool storedItemOnly, string username)
        {
            return _apiFactory.UserProperty(username).SetPull(BuildUserPropInfoPullContent(storedItemOnly));
        }
        public static IObservable<UserPropInfo> GetUserPropInfo(bool storedItemOnly, string username)
        {
            // Runs with the root token and the long timeout.
            return GetUserPropInfoRequester(storedItemOnly, username).SetResponseValidator(RespCode200Validator).SetTimeout(longTimeoutOption).ExecWithToken<UserPropInfo>();
        }

        public static IObservable<UserPropInfo[]> GetUsersPropInfo(bool storedItemOnly, params string[] users)
        {
            // Built lazily; with no users Batch returns null and an empty array is emitted at
            // once, without the main-thread switch GetSeeds applies.
            var allReqs = users.Select(u => _apiFactory.UserProperty(u).SetPull(BuildUserPropInfoPullContent(storedItemOnly)));
            var batch = Batch(allReqs);
            if (batch == null) return Observable.Return(new UserPropInfo[0]);
            return batch.SetTimeout(longTimeoutOption).ExecWithToken<UserPropInfo[]>();
        }
        #endregion
        public static IObservable<Address[]> UpdateAddress(string username, string contactName, string phone, string street, string addrId = null)
        {
            // Contact name, phone and street are always sent.
            var ctxKvs = new List<Pair>(new[] {
            new Pair(PullKeys.KwAddressContactName, contactName.ToEString()),
            new Pair(PullKeys.KwAddressPhone, phone.ToEString()),
            new Pair(PullKeys.KwAddressStreet, street.ToEString()),
            });
            // The address/id entry is added only when addrId is given; otherwise the map carries
            // just the three contact fields.
            if (addrId != null)
            {
                ctxKvs.Add(new Pair(EdnHelper.ToKw("address/id"), addrId.ToEUUID()));
            }

            // The single address map is wrapped in a vector and the third argument is null;
            // UpdateGameScore does the reverse, passing null here and a vector with the game item.
            var req = _apiFactory.UserUpdateProperty(username, VecOf(MapOf(ctxKvs.ToArray())), null)
            .SetResponseValidator(RespCode200Validator)
            .SetTimeout(shortTimeoutOption);
            // Pulls user/name and the nested addresses, then projects the response down to its
            // address array.
            var resp = UniRx.Observable.Select(ExecWithToken<UserPropInfo>(req
            .SetPull(VecOf(EdnHelper.ToKw("user/name"), MapOf(new Pair(PullKeys.KwUserAddresses, EdnHelper.GeneratePullStr<Address>(true)))) as EVector)),
                u => u.addresses);
            return resp;
        }
        public static IObservable<GameStoredItem[]> UpdateGameScore(string userName, GameStoredItem scoreItem)
        {
            var req = _apiFactory.UserUpdateProperty(userName, null, VecOf(scoreItem.ToEdn()))
            .SetResponseValidator(RespCode200Validator)
            .SetTimeout(shortTimeoutOption);
            // The cast throws InvalidCastException if the deserialized info is not an
            // AStoredItemHub<StoredItem>.
            var resp = UniRx.Observable.Select(ExecWithToken<UserPropInfo>(req.SetPull(VecOf(EdnHelper.ToKw("user/name"), MapOf(new Pair(EdnHelper.ParseKw("user/games"), EdnHelper.GeneratePullStr<GameStoredItem>(true)))) as EVector)),
                u => ((AStoredItemHub<StoredItem>)u).gameStoredItem);
            return resp;
        }

        #region SYSTEM PARSER
        public static Pair SeedIdKeyValues(string id)
        {
            // GetSeed and GetSeeds unpack this pair into the lookup vector for one seed.
            return EdnHelper.KwStrPair("seed/id", id);
        }
        #endregion
    }
}
