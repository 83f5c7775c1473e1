/*
 * Receives raw server event JSON from a shared stream, parses it, and turns each event into an
 * on-screen notice, a queued status view, or nothing. Most events go through the same path:
 * referenced props, seeds and unknown hyperlinks are synced into the local database first, and
 * then a callback builds a DirectEventViewModel and pushes it onto the message queue. Prop and
 * user-activity events choose a different callback depending on whether the user is in a game.
 * Every shown, closed or clicked notice is reported through UploadData. Dispose ends the stream
 * subscription made in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components.DataCenter;
using Components.Friends;
using Components.HyperlinkOpeners;
using Components.Prop;
using Components.ServerEvent.View;
using Components.User;
using GameBase.Http;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.PubSub;
using Nornerio.Bamboo.ServerEvent;
using Robertluo;
using UniRx;
using UnityEngine;

namespace Components.ServerEvent
{
    public class ServerEventController : IDisposable
    {
        readonly Components.GlobalScene.SeqQueue _msgQueue;
        readonly GlobalDataCenter _database;
        readonly DataBaseUpdater _dataBaseUpdater;
        /// <summary>
        /// Holds the subscription to the event stream so that Dispose can end it.
        /// </summary>
        readonly List<IDisposable> _disposables = new();

        public ServerEventController(GlobalDataCenter database, DataBaseUpdater dataBaseUpdater,
            Components.GlobalScene.SeqQueue msgQueue)
        {
            _database = database;
            _dataBaseUpdater = dataBaseUpdater;
            _msgQueue = msgQueue;

            ServerEventCommNew.EventsJsonString.Subscribe(HandleServerEventData)
                .AddTo(_disposables);
        }

        public void Dispose()
        {
            _disposables.ForEach(d => d.Dispose());
            _disposables.Clear();
        }

        void HandleServerEventData(string rawMsg)
        {
            // Input that does not parse to a ServerEventData is dropped silently.
            if (Parsers.Json.JsonSmartParser.Parse<IServerEvent>(rawMsg) is not ServerEventData data) return;

            switch (data.Type)
            {
                case ServerEventType.UserActivityTypeReliefSuccessActivityMissionComplete:
                case ServerEventType.UserActivityTypeReliefSuccessAccumulatePayTotalMoney:
                case ServerEventType.UserActivityTypeReliefSuccessNOAccumulatePayTotalMoney:
                    // Only the three cases above reach this call, and each one maps to a value in
                    // ParseActivityType, so the null-forgiving Value does not fail here.
                    HandleUserActivityEvent(data, ParseActivityType(data.Type)!.Value);
                    break;

                case ServerEventType.PropGetCommute or ServerEventType.PropGetCost:
                    HandlePropEvent(data);
                    return;
                
                case ServerEventType.BroadcastEvent:
                    HandleBroadcastEvent(data);
                    return;

                // The two navigator event types are deliberately consumed with no display.
                case ServerEventType.BestGpLoginCheerNavigator:
                case ServerEventType.BestGpLoginUserNavigator:
                    return;
                
                case ServerEventType.Unknown:
                default:
                {
                    // Unrecognised types are still synced and shown, but with their Type rewritten
                    // to Unknown.
                    SyncDataWithCallback(data, ShowUnknownEvent);
                    return;
                }
            }
        }

        UserActivityType? ParseActivityType(ServerEventType eventType) => eventType switch
        {
            ServerEventType.UserActivityTypeReliefSuccessActivityMissionComplete => UserActivityType.SurviveSuccess,
            ServerEventType.UserActivityTypeReliefSuccessAccumulatePayTotalMoney => UserActivityType.SaRechargeSuccess,
            ServerEventType.UserActivityTypeReliefSuccessNOAccumulatePayTotalMoney =>
                UserActivityType.NSaRechargeSuccess,
            _ => null,
        };

        void HandlePropEvent(ServerEventData data)
        {
            // In a game, the notice is enriched with the seed or prop it refers to, and seedId
            // wins when both are set. Outside a game, it falls back to the generic unknown-style
            // display.
            Action<ServerEventData> showEvent = App.database.NowUserScene.IsInGame
                ? d => PushViewModel(d, (eventData, model) =>
                {
                    if (eventData is ServerPropEventData propEventData)
                    {
                        if (!string.IsNullOrEmpty(propEventData.seedId))
                        {
                            model.PropData = _database.Seeds[propEventData.seedId];
                        }
                        else if (!string.IsNullOrEmpty(propEventData.propId))
                        {
                            model.PropData = _database.Props[propEventData.propId];
                        }
                    }

                    return model;
                })
                : ShowUnknownEvent;
            // The display runs only after the referenced data has been synced, so the lookups in
            // the callback can find it.
            SyncDataWithCallback(data, showEvent);
        }

        void HandleBroadcastEvent(ServerEventData data)
        {
            _msgQueue.ForcePush(new BroadcastView.Model
            {
                message = data.Message,
                cycleCount = (int)(data.Show?.Times ?? 0L)
            });
        }

        void HandleUserActivityEvent(ServerEventData data, UserActivityType activityType)
        {
            // Events whose sender is not a user hyperlink are ignored entirely.
            if (data.From is UserHyperlink fromHyperlink)
            {
                var locationHyperlink = data.Location;
                // The activity record is stored first. The returned record's UserName is then used
                // as the key for the user info lookup below.
                var userActivity = _dataBaseUpdater.UpdateUserActivity(new UserActivity
                {
                    UserName = fromHyperlink.username,
                    Location = locationHyperlink,
                    Message = data.Message,
                    Type = activityType
                });

                if (!App.database.NowUserScene.IsInGame)
                {
                    // Outside a game, the activity is queued as a user status change instead of a
                    // direct notice, and no sync is done.
                    PubQueueManager.AttachPubQueue(App.viewModelPubsub, "UserActivity").AddToTail(new UserStatusChangedView.Model
                    {
                        UserData = _database.UserInfos[userActivity.UserName]
                    });

                    return;
                }

                SyncDataWithCallback(data,
                    eventData => PushViewModel(eventData, (d, vm) =>
                    {
                        // Only big-win payloads carry a win amount. Other activity events keep the
                        // view model's default.
                        if (d is ServerBigWinEventData bigWin)
                        {
                            vm.WinMoney = bigWin.winMoney;
                        }

                        return vm;
                    })
                );
            }
        }

        /// <summary>
        /// The callback runs whether the sync emits a result or fails, so a sync failure still
        /// shows the event.
        /// </summary>
        void SyncDataWithCallback(ServerEventData eventData, Action<ServerEventData> callback)
        {
            SyncEventData(eventData)
                .Subscribe(_ => callback?.Invoke(eventData), _ => callback?.Invoke(eventData));
        }

        IObservable<IHyperlink[]> SyncEventData(ServerEventData data)
        {
            // A set is used so that the same hyperlink gathered from several fields is requested
            // once, as far as the hyperlink types' equality allows.
            HashSet<IHyperlink> hyperlinks = new();

            // Prop and seed references are always re-synced. From and Location below are synced
            // only when the database has no entry for them.
            data.PropIds?.Select(pId => new PropHyperlink { propId = pId }).ForEach(h => hyperlinks.Add(h));
            data.SeedIds?.Select(sId => new SeedHyperlink { seedId = sId }).ForEach(h => hyperlinks.Add(h));
            new IHyperlink[]
                {
                    data.From,
                    data.Location
                }
                .Where(h => !_dataBaseUpdater.HitInDatabase(h))
                .ForEach(h => hyperlinks.Add(h));

            // All syncs run together. The prop package is opened only after every sync completes,
            // and not when one of them errors.
            return hyperlinks.Select(_dataBaseUpdater.SyncHyperlinkData)
                .WhenAll()
                .DoOnCompleted(() =>
                {
                    // Any PropIds on the event produce PropHyperlinks, so their presence alone
                    // triggers opening the prop package.
                    if (hyperlinks.Any(link => link is PropPackageHyperlink or PropHyperlink))
                    {
                        App.openerHub.OpenAsync(new PropPackageHyperlink());
                    }
                });
        }

        void ShowEvent(ServerEventData eventData)
        {
            PushViewModel(eventData);
        }

        void ShowUnknownEvent(ServerEventData eventData)
        {
            // Mutates the passed event, so its Type becomes Unknown for the view model and the
            // report as well.
            eventData.Type = ServerEventType.Unknown;
            PushViewModel(eventData);
        }

        void PushViewModel(ServerEventData eventData,
            Func<ServerEventData, DirectEventViewModel, DirectEventViewModel> postProcess = null)
        {
            // 信息为空不push
            if(string.IsNullOrEmpty(eventData.Message))
                return;

            var viewModel = BuildViewModel(eventData);
            if (postProcess != null)
            {
                viewModel = postProcess(eventData, viewModel);
            }

            // The show report is sent before the view is queued, so it happens even if the queue
            // delays the display.
            UploadData(Keyword.Action.ShowDirectEvent, eventData);
            _msgQueue.SeqPush(viewModel);
        }

        DirectEventViewModel BuildViewModel(ServerEventData eventData)
        {
            // 如果 UserHyperlink不为null, 则构造User对象，否则为null
            var user = eventData.From is UserHyperlink uHref
                ? _database.UserInfos[uHref.username] ?? new UserData(uHref.username)
                : null;

            // 如果不为null则加上前缀方便阅读
            var location = ExtendHyperlink.GetName(eventData.Location, _database);
            if (!string.IsNullOrEmpty(location))
            {
                // The prefix is added only to a non-empty name, so a missing location stays empty
                // rather than showing a lone prefix.
                location = "在" + location;
            }

            return new DirectEventViewModel
            {
                EventType = eventData.Type,
                EffectLevel = eventData.Show?.EffectLevel ?? 0L,
                From = ExtendHyperlink.GetName(eventData.From, _database),
                OnClickFrom = GetHyperlinkOpener(eventData.From),
                userOfFrom = user,
                Location = location,
                OnClickLocation = GetHyperlinkOpener(eventData.Location),
                Message = eventData.Message,
                DurationMs = eventData.Show?.Duration ?? 0L,
                Times = Math.Max(eventData.Show?.Times ?? 0L, 1),
                Buttons = BuildButtonModels(eventData),
                Closeable = eventData.Interaction?.IsEventCloseable ?? false,
                OnClickClose = () => UploadData(Keyword.Action.CloseDirectEvent, eventData),
            };
        }

        /// <summary>
        /// Builds the button list with the interaction's own title and action first and any extra
        /// Buttons after it. A button whose action the opener hub cannot handle is dropped, so the
        /// first entry may come from Buttons.
        /// </summary>
        DirectEventViewModel.ButtonModel[] BuildButtonModels(ServerEventData eventData)
        {
            var interactionData = eventData.Interaction;
            // No interaction section means no buttons at all, not even the primary one.
            if (interactionData == null) return Array.Empty<DirectEventViewModel.ButtonModel>();

            IEnumerable<ServerEventButtonData> current = new[]
            {
                new ServerEventButtonData
                {
                    Title = interactionData.Title,
                    OnClick = interactionData.OnClick,
                    IsHoldEventWhenClick = interactionData.IsHoldEventWhenClick,
                }
            };

            IEnumerable<ServerEventButtonData> buttonDatas = interactionData.Buttons;
            return current.Concat(buttonDatas ?? Enumerable.Empty<ServerEventButtonData>())
                .Select(d => BuildButtonModel(d, eventData))
                .Where(m => m != null)
                .ToArray();
        }

        DirectEventViewModel.ButtonModel BuildButtonModel(
            ServerEventButtonData data,
            ServerEventData context)
        {
            // Returning null here is how unsupported actions are filtered out by the caller.
            if (!App.openerHub.IsSupport(data.OnClick)) return null;
            return new DirectEventViewModel.ButtonModel()
            {
                Title = data.Title ?? "查看",
                OnClick = () =>
                {
                    App.openerHub.OpenAsync(data.OnClick);
                    UploadData(Keyword.Action.ClickDirectEvent, context, data);
                },
                AutoCloseEventWhenClick = !data.IsHoldEventWhenClick,
            };
        }

        Action GetHyperlinkOpener(IHyperlink hyperlink)
        {
            return () => { App.openerHub.OpenAsync(hyperlink); };
        }

        /// <summary>
        /// Sends a server-side event only when the event has a statistic id. A local report is
        /// always made, with "NoStatisticId" as the fallback id.
        /// </summary>
        void UploadData(Edn clientEventType, ServerEventData data, ServerEventButtonData button = null)
        {
            string statisticId = data.StatisticId;
            if (!string.IsNullOrEmpty(statisticId))
            {
                var kvPairs = new List<Tuple<Edn, Edn>>();
                kvPairs.Add(new Tuple<Edn, Edn>(Keyword.Type, clientEventType));
                kvPairs.Add(new Tuple<Edn, Edn>(Keyword.Event.StatisticId, Edn.NewEString(statisticId)));
                if (button != null)
                {
                    // A click report nests the button title under its own map key. Show and close
                    // reports have no button entry.
                    kvPairs.Add(new Tuple<Edn, Edn>(Keyword.Click.Button, Edn.MapOf(
                        new Tuple<Edn, Edn>(EdnHelper.ParseKw("button/title"), Edn.NewEString(button.Title)))
                    ));
                }

                ObservableHttp.ForceRun(ClientSendEventComm.SendEvent(kvPairs.ToArray()));
            }
            else
            {
                statisticId = "NoStatisticId";
            }

            // A throwaway view model is built only to reuse its EffectLevel-to-EffectType mapping
            // for the report.
            var effectType = new DirectEventViewModel()
            {
                EffectLevel = data.Show?.EffectLevel ?? 0L
            }.EffectType;

            App.uniReport.Report(new[]
            {
                "ServerEvent",
                statisticId,
                Keyword.ToSafeString(clientEventType),
                effectType.ToString()
            }, 0f);

        }
    }
}
