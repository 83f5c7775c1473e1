/*
 * Talks to the message server over server-sent events and to a query service over plain HTTP. A
 * login change replaces the single shared subscription to the prop-new, prop-use and task-progress
 * topics, whose raw JSON messages are pushed into one static subject. GetPropEvents and
 * GetTaskProgressEvents filter that subject by event name and parse each message into their own
 * type. Because the subject outlives each subscription, observers keep receiving events across
 * re-logins but see only events that arrive after they subscribe. Prop broadcasts get their own
 * stream per call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BestHTTP.SSE;
using Components.Parsers.Json;
using Components.User;
using GameBase.Http;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Network;
using Nornerio.Bamboo.Prop.Data;
using Robertluo;
using LitJson;
using SimpleJson2;
using UniRx;

namespace Components.ServerEvent
{
    public static class ServerEventComm
    {
        private const string Tag = "#ServerEventComm# ";

        private static readonly string ApiUrl = Environment.GetEnvironmentVariable("MSG_SERVER") ?? "http://127.0.0.1"; // in place of https://msg.service.example
        private static readonly string QueryApiUrl = Environment.GetEnvironmentVariable("MSG_QUERY_SERVER") ?? "http://127.0.0.1"; // in place of https://app.service.example

        private static readonly ISubject<string> EventSubject = new Subject<string>();

        private static IDisposable _currentEventComm;

        private const string TopicPropNew = "prop-new";
        private const string TopicPropUse = "prop-use";

        private const string TopicTaskProgress = "task-progress";

        public static IObservable<PropBroadcastEvent> SubscribePropBroadcastEvent(string game, string server = null)
        {
            var extraInfos =
                new List<Tuple<Edn, Edn>>(){
                    new Tuple<Edn, Edn>(EdnHelper.ToKw("broadcast/game"), Edn.NewEString(game))
                };
            if (!string.IsNullOrEmpty(server))
            {
                extraInfos.Add(new Tuple<Edn, Edn>(EdnHelper.ToKw("broadcast/server"), Edn.NewEString(server)));
            }
            // Each call opens its own event stream rather than sharing the login subscription.
            return SubscribeTopic(new[] {"prop-broadcast"}, extraInfos).Select(ConvertTo<PropBroadcastEvent>);
        }

        public static void LoginUserChange()
        {
            DoSubscribeEvent();
        }

        private static void DoSubscribeEvent()
        {
            // Disposing first keeps at most one login subscription open.
            _currentEventComm?.Dispose();
            _currentEventComm = SubscribeTopic(new[] {TopicPropNew, TopicPropUse, TopicTaskProgress}).Subscribe(EventSubject.OnNext);
        }
        
        public static IObservable<TaskProgressEvent> GetTaskProgressEvents()
        {
            // Each message is parsed once to test its event name and again into the target type;
            // names match case-insensitively.
            return ObservableEvents
                .Where(ev => IsTopic(ev, TopicTaskProgress))
                .Select(ConvertTo<TaskProgressEvent>);
        }
        
        public static IObservable<PropEvent> GetPropEvents()
        {
            return ObservableEvents
                .Where(ev => IsInTopics(ev, new[] {TopicPropNew, TopicPropUse}))
                .Select(ConvertTo<PropEvent>);
        }

        private static IObservable<string> ObservableEvents
        {
            get { return EventSubject; }
        }

        private static T ConvertTo<T>(string json) => JsonSmartParser.Parse<T>(json);

        private static bool IsTopic(string json, string topic) => 
            string.Equals(ConvertTo<ServerEvent>(json).eventName, topic, StringComparison.OrdinalIgnoreCase);

        private static bool IsInTopics(string json, IEnumerable<string> topics) =>
            topics.Contains(ConvertTo<ServerEvent>(json).eventName, StringComparer.OrdinalIgnoreCase);

        private static IObservable<string> SubscribeTopic(IEnumerable<string> topics, 
            IEnumerable<Tuple<Edn,Edn>> extraInfos = null)
        {
            var url = ApiUrl;

            // Headers come from an async function that awaits a token and adds JSON accept, EDN
            // content and auth headers.
            Func<Task<KeyValuePair<string, string>[]>> headerFunc = async() =>
            {
                var token = await RootTokenComm.GetTokenAsync();

                return new[]
                {
                    ObservableHttp.jsonReturnHeader,
                    ObservableHttp.ednContentHeader,
                    ObservableHttp.GetAuthHeader(token)
                };
            };

            return SseClient.Create(url, headerFunc,
                    GetSubscribeTopicPayload(topics, extraInfos))
                .Do(s =>
                {
                    // Every message's event name goes to GAImportServerEvent; a message that fails
                    // to parse is ignored here so the stream keeps flowing.
                    try
                    {
                        GAImportServerEvent.ReceiveMsg(ConvertTo<ServerEvent>(s).eventName);
                    }
                    catch
                    {
                    }
                });
        }

        private static string GetSubscribeTopicPayload(IEnumerable<string> topics,
            IEnumerable<Tuple<Edn, Edn>> extraInfos = null)
        {
            // Builds an EDN map whose op/name is sub/topics, with a vector of topic strings under
            // sub/topics and any extra pairs, such as broadcast/game, appended.
            var infos = new List<Tuple<Edn, Edn>>()
            {
                new Tuple<Edn, Edn>(EdnHelper.ToKw("op/name"), EdnHelper.ToKw("sub/topics")),
                new Tuple<Edn, Edn>(EdnHelper.ToKw("sub/topics"),
                    EdnHelper.Vector(topics.Select(EdnHelper.ToEString).ToArray()))
            };
            
            
            if (extraInfos != null)
                infos.AddRange(extraInfos);

            return Edn.MapOf(
                infos.ToArray()
            ).ToString();
        }

        public static IObservable<string> QueryTask(string userName)
        {
            // The reply is parsed as a string.
            return QueryServerEvent<string>(new[] {"prop-task", userName});
        }
        
        public static IObservable<UserActivity> QueryUserLocation(string userName)
        {
            return QueryServerEvent(new[] {"player-location", userName})
                .Select(msg =>
                {
                    var res = new UserActivity
                    {
                        UserName = userName,
                        Location = null
                    };
                    
                    // An empty reply means no known location, so Location stays null.
                    if (string.IsNullOrEmpty(msg))
                        return res;

                    var data = JsonMapper.ToObject(msg);
                    
                    // A location is set only when the reply has both game and server and the game
                    // value parses, ignoring case, as a ServerGameType; the type then becomes
                    // Playing.
                    if (data.ContainsKey("game") &&
                        data.ContainsKey("server") &&
                        Enum.TryParse((string)data["game"],true, out ServerGameType type))
                    {
                        res.Location = new GameHyperlink
                        {
                            gameType = type,
                            serverName = (string)data["server"]
                        };
                        res.Type = UserActivityType.Playing;   
                    }

                    return res;
                })
                .CatchIgnore();
        }

        private static IObservable<T> QueryServerEvent<T>(IEnumerable<string> queryParams)
        {
            return QueryServerEvent(queryParams).Select(JsonSmartParser.Parse<T>);
        }

        private static IObservable<string> QueryServerEvent(IEnumerable<string> queryParams)
        {
            // This check runs when the method is called, not on subscription, so an empty user
            // name throws at once even from QueryUserLocation.
            if (queryParams == null ||
                !queryParams.Any() ||
                queryParams.Any(string.IsNullOrEmpty))
                throw new ArgumentException();

            // Joins the parameters with slashes after the base, so prop-task and u1 give
            // QueryApiUrl/prop-task/u1.
            return ObservableHttp.GetJson(
                $"{QueryApiUrl}/{queryParams.Aggregate((a, b) => $"{a}/{b}")}", true);
        }
    }

    /// <summary>
    /// Identifies a task progress stream by app name and task prop id; two instances are equal when
    /// both strings match exactly.
    /// </summary>
    [Serializable]
    public class TaskProgressEventID : IEquatable<TaskProgressEventID>
    {
        public string eventAppName;
        public string taskPropId;

        public TaskProgressEventID(string eventAppName, string taskPropId)
        {
            this.eventAppName = eventAppName;
            this.taskPropId = taskPropId;
        }

        public override bool Equals(object obj)
        {
            return Equals((TaskProgressEventID) obj);
        }
        
        public override int GetHashCode()
        {
            unchecked
            {
                // Null fields hash as 0, and unchecked lets the multiply by 397 wrap instead of
                // throwing.
                return ((eventAppName != null ? eventAppName.GetHashCode() : 0)*397) ^ (taskPropId != null ? taskPropId.GetHashCode() : 0);
            }
        }

        public bool Equals(TaskProgressEventID other)
        {
            if (other == null)
                return false;
            
            if (this == other) return true;
            return string.Equals(eventAppName, other.eventAppName) && string.Equals(taskPropId, other.taskPropId);
        }
    }
}
