/*
 * Keeps a local data store (the GlobalDataCenter held in DB) in step with the server for props,
 * seeds, user info, game servers and system info. Most members follow a get-or-sync pattern: they
 * read from DB and, only on a miss, call PropComm, RootTokenComm or StoreComm and write the
 * response back through WritePropToDB, UpdateDB, WritePropPackageToDB or UpdateUserPropInfo. Init
 * must run first, because it sets DB and subscribes to server prop events. Two flags record
 * whether the seeds-for-sale and useable-props lists have been fetched, and SyncUserToken clears
 * them when a different user logs in. Changes reach listeners through two subjects, one for new
 * prop events and one for user prop info updates.
 */
using GameBase;
using GameBase.Http;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Network;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.Pull.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UniRx;
using UnityEngine;
using Components.Prop;
using Components.User;
using Components.ServerEvent;
using Components.Pay;
using Components.Store;
using Nornerio.Bamboo.ServerEvent;
using Components.Prop.Comm;
using Components.DataCenter.GA;
using PropEvent = Components.ServerEvent.PropEvent;
using SystemInfo = Nornerio.Bamboo.Prop.Data.SystemInfo;

namespace Components.DataCenter {

    public class DataBaseUpdater {

        #region public

        public DataBaseUpdater() {}

        #region NEW

        /// <summary>
        /// True only when the data the link needs is already cached. A user counts only if
        /// IsUserInfoContainsAll is set. A store link needs a non-empty for-sale list and, when it
        /// names a seed, that seed as well. A package link follows the same rule with the useable
        /// props. Any other link type returns false.
        /// </summary>
        public bool HitInDatabase (IHyperlink hyperlink) {
            switch (hyperlink) {
                case UserHyperlink u:
                    return DB.UserInfos [u.username]?.IsUserInfoContainsAll == true;
                case PropHyperlink p:
                    return DB.Props [p.propId] != null;
                case SeedHyperlink s:
                    return DB.Seeds [s.seedId] != null;
                case StoreHyperlink st:
                    return DB.SeedsForSale.Any () && (string.IsNullOrEmpty (st.seedId) || DB.Seeds [st.seedId] != null);
                case PropPackageHyperlink st:
                    return DB.UseableProps.Any () && (string.IsNullOrEmpty (st.propId) || DB.Props [st.propId] != null);
            }
            return false;
        }

        /// <summary>
        /// Counterpart of HitInDatabase: it fetches the data matching the link and, once the write
        /// is done, emits the same link so callers can go on with it. Unknown link types are passed
        /// straight through with no request.
        /// </summary>
        public IObservable<IHyperlink> SyncHyperlinkData (IHyperlink hyperlink) {
            switch (hyperlink) {
                case UserHyperlink u:
                    return SyncUserInfo (u.username)
                        .Select (_ => hyperlink);
                case PropHyperlink p:
                    return SyncProp (p.propId)
                        .Select (_ => hyperlink);
                case SeedHyperlink s:
                    return SyncSeed (s.seedId)
                        .Select (_ => hyperlink);
                case StoreHyperlink st:
                    return SyncSeedsForSale ()
                        .Select (_ => hyperlink);
                case PropPackageHyperlink st:
                    return SyncUseableProps ()
                        .Select (_ => hyperlink);
            }
            return Observable.Return (hyperlink);
        }

        public void UpdatePedometerTaskInfo (LittleTaskInfo userScene) {
            DB.PedometerTaskInfo = userScene;
        }

        #endregion

        #region Prop
        /// <summary>
        /// Listens to two server event sources, the older ServerEventComm stream and
        /// ServerEventCommNew.ServerEvents, and turns each prop event into a NewPropEvent. Only
        /// Init calls it; a second call would subscribe twice and publish every event twice.
        /// </summary>
        void InitPropDB () {
            ServerEventComm.GetPropEvents ()
                .Subscribe (PublishServerPropEvent);

            // Events that are not ServerPropEventData cast to null and are dropped by the next
            // filter.
            ServerEventCommNew.ServerEvents
                .Select (se => se as ServerPropEventData)
                .Where (pe => pe != null && pe.Type == ServerEventType.Prop)
                .Subscribe (pe => {
                    // The prop is resolved from the cache or the server first. If that fails, the
                    // event is still published, with a null prop, so subscribers do not miss it.
                    GetOrSyncProp (pe.Prop.PropId)
                        .Subscribe (
                            p => _newPropEvent.OnNext (new NewPropEvent (pe, p)),
                            exp => _newPropEvent.OnNext (new NewPropEvent (pe, null))
                        );
                });
        }

        /// <summary>
        /// Only the two list flags are reset; cached props and seeds stay. The next
        /// GetOrSyncUseableProps or GetOrSyncSeedsForSale call then fetches the list again for the
        /// new user.
        /// </summary>
        void ResetPropDBIfUserChanged () {
            _isSeedsForSaleSynced = false;
            _isUseablePropsSynced = false;
        }

        public IObservable< NewPropEvent > NewPropEvent {
            get { return _newPropEvent; }
        }

        /// <summary>
        /// Same stream as NewPropEvent, narrowed to events whose IsFromServer is set.
        /// </summary>
        public IObservable< NewPropEvent > NewPropEventFromServer {
            get { return NewPropEvent.Where (pe => pe.IsFromServer); }
        }

        void PublishServerPropEvent (PropEvent pe) {
            GetOrSyncProp (pe.propId)
                .Subscribe (
                    p => _newPropEvent.OnNext (new NewPropEvent (pe, p)),
                    exp => _newPropEvent.OnNext (new NewPropEvent (pe, null))
                );
        }

        /// <summary>
        /// Stores the prop under its propId. A null prop or one without an id is ignored but still
        /// returned. An event is raised only when a source is given and the prop is either new or
        /// has a different owner username. For example, a Sync of an already cached prop with the
        /// same owner raises nothing, while a Buy of an uncached prop does.
        /// </summary>
        Property WritePropToDB (Property prop, PropSource? propSource) {
            if (prop != null && prop.propId != null) {
                var needPublishPropEvent = false;
                if (propSource != null) {
                    var oldProp = DB.Props [prop.propId];
                    needPublishPropEvent = oldProp == null || oldProp.owner?.userName != prop.owner?.userName;
                }
                // The write comes before the event, so subscribers that read DB.Props already see
                // the new prop.
                DB.Props.Assoc (prop.propId, prop);

                if (needPublishPropEvent) {
                    // Subscriber exceptions are caught and logged, so the write and the caller's
                    // chain carry on.
                    try {
                        _newPropEvent.OnNext (new NewPropEvent (propSource.Value, prop));
                    }
                    catch (Exception ex) {
                        DebugWrapper.LogException (ex);
                    }
                }
            }
            return prop;
        }

        public IObservable< Property > SyncPropFullInfo (Property prop) {
            return PropComm.GetPropertyFullInfo (prop)
                .Select (p => WritePropToDB (p, PropSource.Sync));
        }

        /// <summary>
        /// Stores the fetched URL in the prop's third-party entry. An existing entry keeps its
        /// other fields; when there is no entry, a new one holding only the URL is created.
        /// </summary>
        public IObservable< string > SyncPropRedPacketUrl (string redPacketPropId) {
            return PropComm.GetPropertyRedPacketUrl (redPacketPropId)
                .Select (redPacketUrl => {
                    DB.PropThirdDatas.Update (redPacketPropId, thirdData => {
                        if (thirdData != null) {
                            thirdData.wechatAuthUrl = redPacketUrl;
                            return thirdData;
                        }

                        return new PropertyThirdData {
                            wechatAuthUrl = redPacketUrl
                        };
                    });

                    return redPacketUrl;
                });
        }

        /// <summary>
        /// A cached URL is returned with no request. While the URL is null, every call fetches it
        /// again.
        /// </summary>
        public IObservable< string > GetOrSyncPropRedPacketUrl (string redPacketPropId) {
            string redPacketUrl = DB.PropThirdDatas [redPacketPropId]?.wechatAuthUrl;
            if (redPacketUrl != null) {
                return Observable.Return (redPacketUrl);
            }
            return SyncPropRedPacketUrl (redPacketPropId);
        }

        public IObservable< Property > SyncProp (string propId) {
            return PropComm.GetProperty (propId)
                .Select (p => WritePropToDB (p, PropSource.Sync));
        }

        /// <summary>
        /// Reports a hit or miss to analytics under "prop" before choosing between the cache and
        /// the server.
        /// </summary>
        public IObservable< Property > GetOrSyncProp (string propId) {
            bool hit = DB.Props.ContainsKey (propId);

            GAImportDataBaseUpdater.GetOrSyncHit ("prop", hit);

            if (!hit) {
                return SyncProp (propId);
            }

            return Observable.Return (DB.Props [propId]);
        }

        /// <summary>
        /// The cache is used only when the list was synced for this user and is non-empty. An empty
        /// list therefore triggers a fetch on every call.
        /// </summary>
        public IObservable< Property[] > GetOrSyncUseableProps () {
            IEnumerable <Property> props = DB.UseableProps;
            if (_isUseablePropsSynced && props.Any ()) {
                return Observable.Return (props.ToArray ());
            }

            return SyncUseableProps ();
        }

        public IObservable< Property[] > SyncUseableProps () {
            return RootTokenComm.InvokeWithToken (PropComm.GetUseableProperties)
                .Select (WritePropPackageToDB);
        }

        /// <summary>
        /// A null response is treated as empty. Props that are in the current useable list but
        /// missing from the response are removed from DB.Props altogether, and then each response
        /// prop is written with the Sync source. For example, with local {a, b} and response {b,
        /// c}, a is removed, b is overwritten, and c is added and raises an event as a new prop.
        /// </summary>
        Property[] WritePropPackageToDB (Property[] resp) {
            resp = resp ?? new Property[0];
            // The removals are collected into an array first, so they do not run while
            // DB.UseableProps is still being enumerated.
            DB.UseableProps.Except (resp, Prop.CustomComparers.PropIdEqualityComparer.Instance)
                .ToArray ()
                .ForEach (p => DB.Props.Dissoc (p.propId));
            foreach (Property p in resp) {
                WritePropToDB (p, PropSource.Sync);
            }
            _isUseablePropsSynced = true;
            return resp;
        }

        /// <summary>
        /// Uses the prop on the server, merges the response into the cached prop, and builds the
        /// reward effect from the merged copy. When the user's gender changed, the useable props
        /// are re-fetched before the effect is emitted.
        /// </summary>
        public IObservable<PropUseEffect> UseProp(Property prop, string addressId = null, string phoneNumber = null, string nickName = null, string optionName = null) {
            return PropComm.UsePropertyWithEffect(
                    DB.CurrentUsername,
                    prop,
                    addressId,
                    phoneNumber,
                    nickName,
                    optionName
                )
                .Then(rawResp => {
                    (Property respProp, UserPropInfo newUserPropInfo) = rawResp;
                    DB.Props.Update(
                        prop.propId,
                        p => p.UpdateNewInfoWhenUse(respProp)
                    );

                    Property useProp = DB.Props[prop.propId];
                    // Captured before GetPropRewardEffect, which replaces the user info, so the
                    // gender comparison below still sees the old value.
                    UserPropInfo oldUserPropInfo = DB.UserInfo;
                    PropUseEffect propRewardEffect = GetPropRewardEffect(
                        useProp,
                        newUserPropInfo,
                        useProp.GetPropRealRewards(optionName),
                        optionName
                    );

                    if (NeedSyncPropsAfterUseProp(oldUserPropInfo, newUserPropInfo)) {
                        return SyncUseableProps().Select(props => propRewardEffect);
                    }

                    return Observable.Return(propRewardEffect);
                });
        }

        /// <summary>
        /// A gender change is the only case that triggers the re-sync of useable props after a use.
        /// </summary>
        static bool NeedSyncPropsAfterUseProp(UserPropInfo oldInfo, UserPropInfo newInfo) {
            return oldInfo.SafeGender() != newInfo.SafeGender();
        }

        /// <summary>
        /// Adds up wuxing and gem amounts and reports one analytics entry per currency; other
        /// reward types are ignored. For example, rewards of 10 wx, 5 wx and 3 gem report (propId,
        /// 15, wx) and (propId, 3, gem). A total of zero reports nothing.
        /// </summary>
        private void AddGAForPropRewards(string propId, List<PropertyReward> realRewards)
        {
            long getWx = 0;
            long gem = 0;

            foreach(var reward in realRewards)
            {
                switch(reward.type)
                {
                    case PropertyRewardType.wuxing:
                        getWx += reward.wuxingAmount;
                        break;
                    case PropertyRewardType.gem:
                        gem += reward.gemAmount;
                        break;
                    default:
                        break;
                }
            }

            if (getWx > 0)
                GAImportProp.Get(propId, getWx, GAImportBase.ResourceCurrency.wx);
            if (gem > 0)
                GAImportProp.Get(propId, gem, GAImportBase.ResourceCurrency.gem);
        }

        /// <summary>
        /// Writes child props with the Reward source, so new children raise events. It keeps the
        /// old user info before UpdateUserPropInfo replaces it, records analytics, and then
        /// packages everything. Tasks is a deferred filter over realRewards.
        /// </summary>
        PropUseEffect GetPropRewardEffect (Property prop, UserPropInfo userPropInfo, List< PropertyReward > realRewards, string optionName = null) {
            prop.propChildren?.ForEach (p => WritePropToDB (p, PropSource.Reward));
            UserPropInfo oldUserInfo = DB.UserInfo;
            UpdateUserPropInfo (userPropInfo);
            AddGAForPropRewards(prop.propId, realRewards);
            return new PropUseEffect {
                PropUsed = prop,
                FinalRewards = realRewards,
                PropCreated = prop.propChildren,
                OldUserPropInfo = oldUserInfo,
                NewUserPropInfo = userPropInfo,
                Tasks = realRewards.Where (r => r.type == PropertyRewardType.task),
                optionName = optionName
            };
        }

        /// <summary>
        /// Works like UseProp, but the prop is dropped from the cache afterwards, and there is no
        /// re-sync of useable props.
        /// </summary>
        public IObservable< PropUseEffect > RecycleProp (Property prop, string addressId = null, string phoneNumber = null, string nickName = null) {
            return PropComm.RecycleProperty (DB.CurrentUsername, prop, addressId, phoneNumber, nickName)
                .Select (rawResp => {
                    (Property respProp, UserPropInfo newUserPropInfo) = rawResp;
                    DB.Props.Update (
                        prop.propId,
                        p => p.UpdateNewInfoWhenRecycle (respProp)
                    );
                    Property recycledProp = DB.Props [prop.propId];
                    // Removed only after the merged copy has been read, so the effect still
                    // carries the full recycled prop.
                    DB.Props.Dissoc (prop.propId);
                    return GetPropRewardEffect (
                        recycledProp,
                        newUserPropInfo,
                        recycledProp.GetPropRecycleRealRewards ()
                    );
                });
        }

        #endregion // Prop

        #region Seed

        public IObservable< RespWithError< PayTrade > > CreateTrade (string seedId) {
            return PropComm.CreateTrade (seedId);
        }

        /// <summary>
        /// On success, the price is taken from the local balance straight away instead of waiting
        /// for a server refresh. For example, wuxing 100 with a price of 30 becomes 70; other price
        /// types leave both balances alone. Error responses are returned untouched and write
        /// nothing.
        /// </summary>
        public IObservable< RespWithError< Property > > BuyProp (PropertySeed seed, PayTrade trade) {
            return PropComm.Buy (seed.seedId, trade)
                .Select (resp => {
                    if (!resp.HasError) {
                        switch (seed.seedPriceType) {
                            case SeedPriceType.wuxing:
                                DB.UserData.SetWuxingLocally (DB.Wuxing - seed.seedPrice);
                                break;
                            case SeedPriceType.gem:
                                DB.UserData.SetGemLocally (DB.Gem - seed.seedPrice);
                                break;
                        }
                        WritePropToDB (resp.respData, PropSource.Buy);
                    }
                    return resp;
                });
        }

        public IObservable< RespWithError< Property > > TransferProp (string propId) {
            return RootTokenComm.InvokeWithToken (PropComm.TransferProperty, propId)
                .Select (resp => {
                    if (!resp.HasError) {
                        // A null source means no NewPropEvent, even though the owner changes.
                        WritePropToDB (resp.respData, null);
                    }
                    return resp;
                });
        }

        public IObservable< RespWithError< Property > > AcceptProp (string propId) {
            return RootTokenComm.InvokeWithToken (PropComm.AcceptTransferedProperty, propId)
                .Select (resp => {
                    if (!resp.HasError) {
                        // The Accept source raises an event when the prop is new locally or its
                        // owner differs.
                        WritePropToDB (resp.respData, PropSource.Accept);
                    }
                    return resp;
                });
        }

        /// <summary>
        /// Seeds are cached without events; a null seed or one without an id is skipped but still
        /// returned.
        /// </summary>
        PropertySeed UpdateDB (PropertySeed seed) {
            if (seed != null && seed.seedId != null) {
                DB.Seeds.Assoc (seed.seedId, seed);
            }
            return seed;
        }

        public IObservable< PropertySeed[] > SyncSeedsForSale () {
            return RootTokenComm.InvokeWithToken (PropComm.GetAllPropertySeedsForSale)
                .Select (WriteSeedsForCurrentUserToDB);
        }

        /// <summary>
        /// After a sync it emits DB.SeedsForSale rather than the raw response, so callers always
        /// see the cached view.
        /// </summary>
        public IObservable< IEnumerable< PropertySeed > > GetOrSyncSeedsForSale () {
            IEnumerable<PropertySeed> seeds = DB.SeedsForSale;
            if (_isSeedsForSaleSynced && seeds.Any ()) {
                return Observable.Return (seeds);
            }

            return SyncSeedsForSale ().Select (_ => DB.SeedsForSale);
        }

        /// <summary>
        /// A null or empty response leaves the cache and the flag untouched, so the next
        /// GetOrSyncSeedsForSale fetches again. Otherwise the old for-sale seeds are removed from
        /// DB.Seeds before the new ones are written, so seeds no longer on sale disappear.
        /// </summary>
        PropertySeed[] WriteSeedsForCurrentUserToDB (PropertySeed[] seeds) {
            if (!seeds.IsNullOrEmpty ()) {
                DB.SeedsForSale.ToArray ().ForEach (s => DB.Seeds.Dissoc (s.seedId));
                foreach (PropertySeed s in seeds) {
                    UpdateDB (s);
                }
                _isSeedsForSaleSynced = true;
            }
            return seeds;
        }

        public IObservable< PropertySeed > SyncSeed (string seedId) {
            return PropComm.GetSeed (seedId)
                .Select (UpdateDB);
        }

        public IObservable< PropertySeed > GetOrSyncSeed (string seedId) {
            bool hit = DB.Seeds.ContainsKey( seedId );
            // Reports a hit or miss to analytics under "seed".
            GAImportDataBaseUpdater.GetOrSyncHit("seed", hit);

            if (!hit) {
                return SyncSeed (seedId);
            }
            return Observable.Return (DB.Seeds [seedId]);
        }

        /// <summary>
        /// Non-wrapper rewards pass through unchanged. For a wrapper, the full seed is looked up
        /// and assigned to the reward in place. A value is emitted only when a non-null seed
        /// differs by reference from the current one; otherwise the stream completes with no value.
        /// </summary>
        public IObservable< PropertyReward > FillSeedReward (PropertyReward reward) {
            if (reward.type != PropertyRewardType.seedWrapper) {
                return Observable.Return (reward);
            }

            return Observable.Create<PropertyReward> (observer => {
                return GetOrSyncSeed (reward.seed.seedId)
                    .Subscribe (seed => {
                        if (seed != null && reward.seed != seed) {
                            reward.seed = seed;
                            observer.OnNext (reward);
                        }
                    }, observer.OnError, observer.OnCompleted);
            });
        }

        /// <summary>
        /// Emits the same prop once for each wrapper reward that was filled, with the lookups
        /// merged so they run together. When the prop has no wrapper rewards, it completes without
        /// emitting.
        /// </summary>
        public IObservable< T > FillSeedReward< T > (T prop, bool propRewards = true, bool nestedRewardsInLottery = false) where T : Property {
            return prop.GetRewards (propRewards, nestedRewardsInLottery)
                .Where (reward => reward.type == PropertyRewardType.seedWrapper)
                .Select (FillSeedReward)
                .Merge ()
                .Select (reward => prop);
        }

        /// <summary>
        /// Fetches only the ids missing from DB.Seeds, in one batch, then answers from the cache in
        /// the order of the input. For example, with [a, b] and only a cached, it requests [b] and
        /// returns [seed a, seed b].
        /// </summary>
        public IObservable< PropertySeed[] > MakeSureSeedsSync (string[] seedIds) {
            string[] syncSeedIds = seedIds.Except (DB.Seeds.Keys)
                .ToArray ();
            if (syncSeedIds.Length != 0) {
                return PropComm.GetSeeds (syncSeedIds)
                    .Do (seeds => seeds.ForEach (x => UpdateDB (x)))
                    .Then ((PropertySeed[] _) => Observable.Return (seedIds.Select (x => DB.Seeds [x]).ToArray ()));
            } else {
                return Observable.Return (seedIds.Select (x => DB.Seeds [x]).ToArray ());
            }
        }

        #endregion  // Seed

        #region Game Server

        /// <summary>
        /// Uses the cached servers for this game type when there are any. Otherwise it fetches
        /// system info, which also refreshes the whole server cache, and filters by type. Each
        /// entry is converted to TGameServerBase.
        /// </summary>
        public IObservable< IEnumerable< TGameServerBase > > GetOrSyncGameServers (ServerGameType gameSign) {
            List <GameServerCommData> localServers = DB.GameServers [gameSign];
            var y = (localServers == null || ! localServers.Any ()) ? SyncSystemInfo ().Select (info => info.gameServers.Where (g => g.type == gameSign)) : Observable.Return<IEnumerable<GameServerCommData>> (localServers);
            return y
                .Select (s => s.Select (TGameServerBase.Convert));
        }

        public IObservable< SystemInfo > SyncSystemInfo () {
            return PropComm.GetSystemInfo ()
                .Select (SyncSystemInfoWithDB);
        }

        SystemInfo SyncSystemInfoWithDB (SystemInfo info) {
            // Offset between server and local clock: server time minus local time. For example,
            // server 1000500 and local 1000000 give 500.
            DB.DeltaMsWithPropSvr = info.systemNow - EpochTime.ToEpochTime (DateTime.Now);

            GameServerCommData[] infoGameServers = info.gameServers;
            // The server cache is replaced, grouped by type, only when the response lists servers;
            // an empty or null list keeps the old cache.
            if (infoGameServers != null && infoGameServers.Any ()) {
                DB.GameServers.Clear ();
                // Update creates the list for a type on its first server and appends the rest to
                // it.
                infoGameServers.ForEach (item => DB.GameServers.Update (item.type, (List <GameServerCommData> l) => {
                    l = l ?? new List <GameServerCommData> ();
                    l.Add (item);
                    return l;
                }));
                return info;
            } else {
                return info;
            }
        }

        #endregion // Game Server

        /// <summary>
        /// DB must be set before InitPropDB, because the event handlers read it. The operation
        /// config pull runs in the background; its errors are only logged.
        /// </summary>
        public void Init (GlobalDataCenter database) {
            DB = database;
            InitPropDB ();
            OperationConfig.Pull ()
                .Subscribe (
                    cfg => OperationConfig.InitToDB (database, cfg),
                    DebugWrapper.LogError
                );
        }

        /// <summary>
        /// 通过 loginInfo 来设置用户 token
        /// </summary>
        /// <returns></returns>
        public async Task SyncUserToken (TLoginInfo loginInfo) {
            // The token is refreshed before the login user is touched.
            await RootTokenComm.RefreshTokenAsync (loginInfo);

            // Compared before OnUserLogin, which replaces LoginUser; after that call the check
            // could no longer tell a user switch apart.
            bool isDiffUser = !DB.LoginUser.IsSameUser (loginInfo.userName);

            DB.OnUserLogin (loginInfo);

            if (isDiffUser) {
                ResetPropDBIfUserChanged ();
            }
        }

        /// <summary>
        /// 用当前 token 对应的用户，来刷新所有相关数据库
        /// </summary>
        /// <returns></returns>
        public async Task SyncUserDatabase (bool isStoreAsync = true) {
            // Fetches user info, useable props and system info in one batch, with 10-second
            // timeouts, for the user behind the current token. Seeds for sale are either included
            // in the batch or, when isStoreAsync is set, fetched separately without waiting.
            string token = await RootTokenComm.GetTokenAsync ();
            var username = DB.CurrentUsername;

            PullRequester p = PropComm.Batch (new[] {
                PropComm.GetUserPropInfoRequester (false, username),
                PropComm.GetUseablePropertiesRequester (),
                PropComm.GetSystemInfoRequester (),
                isStoreAsync ? null : PropComm.GetAllPropertySeedsForSale ()
            })
                .SetToken (token)
                .SetTimeout (new HttpTimeoutOption (TimeSpan.FromSeconds (10), TimeSpan.FromSeconds (10)));
            UserPropInfo userInfo;
            Property[] useableProps;
            SystemInfo systemInfo;

            if (isStoreAsync) {
                (userInfo, useableProps, systemInfo) = await p.Execute<(UserPropInfo, Property[], SystemInfo)> ();
                // Started without waiting, so the store list may arrive after this method returns.
                ObservableHttp.ForceRun(SyncSeedsForSale());
            } else {
                PropertySeed[] seedsForSale;
                (userInfo, useableProps, systemInfo, seedsForSale) = await p.Execute<(UserPropInfo, Property[], SystemInfo, PropertySeed[])> ();
                WriteSeedsForCurrentUserToDB (seedsForSale);
            }

            // The results are written only after the whole batch has returned.
            UpdateUserPropInfo (userInfo);
            WritePropPackageToDB (useableProps);
            SyncSystemInfoWithDB (systemInfo);
        }

        #endregion // public

        #region UserData

        public IObservable< UserPropInfo > SyncUserInfo (string username = null) {
            username = username ?? DB.CurrentUsername;
            return PropComm.GetUserPropInfo (false, username)
                .Select (UpdateUserPropInfo);
        }

        /// <summary>
        /// A cache entry counts only when it holds full info; a partial entry is re-fetched.
        /// </summary>
        public IObservable< UserPropInfo > GetOrSyncUserInfo (string username = null) {
            username = username ?? DB.CurrentUsername;
            UserData gs = DB.UserInfos [username];
            if (gs?.IsUserInfoContainsAll == true) {
                return Observable.Return (gs.UserInfo);
            } else {
                return PropComm.GetUserPropInfo (false, username)
                    .Select (UpdateUserPropInfo);
            }
        }

        public IObservable< UserPropInfo > UserPropInfoEvent {
            get { return _userPropInfoSubject; }
        }

        /// <summary>
        /// Only users without full info are fetched, in one request. The result keeps the input
        /// order and may hold null entries for users still unknown. CatchIgnore turns a failed
        /// fetch into an empty completion, so the stream then ends without emitting an array.
        /// </summary>
        public IObservable< UserData[] > GetOrSyncUsersStoredInfo (IEnumerable < string > usernames) {
            var syncUsers = usernames?.Where (u => ! (DB.UserInfos [u]?.IsUserInfoContainsAll ?? false))
                .ToArray ();
            if (syncUsers == null || syncUsers.Length == 0) {
                return Observable.Return (
                    usernames.Select (u => DB.UserInfos [u])
                        .ToArray ()
                );
            } else {
                return SyncUsersStoredInfo (syncUsers)
                    .CatchIgnore ()
                    .Select (
                        _ => usernames.Select (u => DB.UserInfos [u])
                            .ToArray ()
                    );
            }
        }

        /// <summary>
        /// 同步数据，并返回 UserPropInfo.
        /// </summary>
        /// <param name="usernames">Usernames.</param>
        public IObservable< UserPropInfo[] > SyncUsersStoredInfo (params string[] usernames) {
            // A null response is treated as having no entries; the raw array is still returned.
            return PropComm.GetUsersPropInfo (false, usernames)
                .Select (infos => {
                    IEnumerable <UserPropInfo> pinfos = infos;
                    foreach (UserPropInfo info in pinfos ?? Enumerable.Empty<UserPropInfo>()) {
                        UpdateUserPropInfo (info);
                    }
                    return infos;
                });
        }

        /// <summary>
        /// The DB update runs before subscribers are notified, so listeners already read the new
        /// data.
        /// </summary>
        public UserPropInfo UpdateUserPropInfo (UserPropInfo info) {
            DB.UserInfos.Update (info.userName, UserData.GetUpdater (info));
            _userPropInfoSubject.OnNext (info);
            return info;
        }

        #region Location & Activity

        /// <summary>
        /// Emits one UserActivity for each non-null user, after querying that user's location and
        /// storing the activity.
        /// </summary>
        public IObservable< UserActivity > SyncUsersInfoAndActivity (IEnumerable < string > usernames) {
            return GetOrSyncUsersStoredInfo (usernames)
                .SelectMany (ud => ud)
                .Where (ud => ud != null)
                .Then (u => ServerEventComm.QueryUserLocation (u.Username))
                .Select (UpdateUserActivity);
        }

        public UserActivity UpdateUserActivity (UserActivity activity) {
            DB.UserInfos.Update (activity.UserName, UserData.GetUpdater (activity));
            return activity;
        }

        #endregion // Location & Activity

        #endregion // UserData

        #region Wux & Gem

        /// <summary>
        /// Callback style. On success, the current user's money and coins are set from the returned
        /// balance. A transport error is turned into an ExchangeResp with errorType "server-error",
        /// so onResp is called on either outcome.
        /// </summary>
        public void ExchangeCoins (long amount, Action < ExchangeResp > onResp) {
            StoreComm.ExchangeCoinToMoney (amount)
                .Select (resp => {
                    if (resp.IsSuccess) {
                        DB.UserInfos.Update (
                            DB.CurrentUsername,
                            UserData.GetUpdater (resp.balance.money, resp.balance.coins)
                        );
                    }
                    return resp;
                })
                .Subscribe (onResp, (Exception exp) => {
                    onResp (
                        new ExchangeResp {
                            errorType = "server-error",
                            errorMsg = exp.Message
                        }
                    );
                });
        }

        #endregion // Wux & Gem

        #region Address

        /// <summary>
        /// The returned address list replaces the cached one. When the user is not cached, a new
        /// info holding only the username is created. UpdateUserPropInfo then stores it and
        /// notifies subscribers.
        /// </summary>
        public IObservable< UserPropInfo > UpdateAddress (string username, string contactName, string phone, string street, string addrId = null) {
            return PropComm.UpdateAddress (username, contactName, phone, street, addrId)
                .Select (addresses => {
                    UserPropInfo info = DB.UserInfos [username]?.UserInfo ?? new UserPropInfo {
                        userName = username
                    };
                    info.addresses = addresses;
                    return UpdateUserPropInfo (info);
                });
        }

        #endregion // Address

        #region Game

        /// <summary>
        /// Same pattern as UpdateAddress, but the returned scores replace gameStoredItem.
        /// </summary>
        public IObservable< UserPropInfo > UpdateGameScore (string username, GameStoredItem scoreItem) {
            return PropComm.UpdateGameScore (username, scoreItem)
                .Select (scores => {
                    UserPropInfo info = DB.UserInfos [username]?.UserInfo ?? new UserPropInfo {
                        userName = username
                    };
                    info.gameStoredItem = scores;
                    return UpdateUserPropInfo (info);
                });
        }

        #endregion // Game

        #region Interface

        /// <summary>
        /// Plain subject with no replay: subscribers see only events raised after they subscribe.
        /// </summary>
        readonly ISubject< NewPropEvent > _newPropEvent = new Subject< NewPropEvent > ();

        readonly ISubject< UserPropInfo > _userPropInfoSubject = new Subject< UserPropInfo > ();

        #endregion // Interface

        #region private

        #region Static Fields

        const string TAG = "#DB#Updater";

        #endregion // Static Fields

        /// <summary>
        /// Set by Init; the other members read it.
        /// </summary>
        GlobalDataCenter DB;

        /// <summary>
        /// Set when a non-empty seeds-for-sale response is stored; cleared on a user switch.
        /// </summary>
        bool _isSeedsForSaleSynced;
        /// <summary>
        /// Set by every WritePropPackageToDB call; cleared on a user switch.
        /// </summary>
        bool _isUseablePropsSynced;

        #region NEW

        public void UpdateNowSceneData (UserScene userScene) {
            DB.NowUserScene = userScene;
        }

        #endregion

        #endregion // private
    }
}
