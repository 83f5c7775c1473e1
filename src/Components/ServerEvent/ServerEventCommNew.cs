/*
 * Keeps one server-sent event stream for the current user and republishes its raw JSON through a
 * static subject. LoginUserChange disposes the previous stream and opens one for
 * App.database.CurrentUsername. EventsJsonString exposes the raw strings and ServerEvents parses
 * each into IServerEvent. Like any subject, it delivers only messages that arrive after
 * subscribing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BestHTTP.SSE;
using Components.Parsers.Json;
using GameBase.Http;
using Nornerio.Bamboo.ServerEvent;
using SimpleJson2;
using UniRx;

namespace Components.ServerEvent
{
    public static class ServerEventCommNew
    {
        private const string Tag = "#ServerEventCommNew#";
        private const string ApiUrl = "https://sse.service.example";

        /// <summary>
        /// The event server asked instead of ApiUrl's host (env SSE_SERVER, else this machine); ApiUrl's path is kept.
        /// </summary>
        public static string EventServer = Environment.GetEnvironmentVariable("SSE_SERVER") ?? "http://127.0.0.1";

        private static readonly ISubject<string> EventSubject = new Subject<string>();
        
        private static IDisposable _currentEventComm;
        
        public static void LoginUserChange()
        {
            DoSubscribeEvent();
        }

        public static IObservable<string> EventsJsonString
        {
            get { return EventSubject; }
        }
        
        public static IObservable<IServerEvent> ServerEvents {
            get
            {
                // Parsing happens per subscriber, so two subscribers each parse every message.
                return EventsJsonString.Select(JsonSmartParser.Parse<IServerEvent>);
            }
        }

        private static void DoSubscribeEvent()
        {
            _currentEventComm?.Dispose();
            // The user name is read when this runs, so the new user must already be current.
            _currentEventComm = Create(App.database.CurrentUsername).Subscribe(EventSubject.OnNext);
        }
        
        private static IObservable<string> Create(string userName)
        {
            // The path of ApiUrl as given is just a slash, so the URL is EventServer, a slash and
            // the escaped user name.
            var url = EventServer + new Uri(ApiUrl).AbsolutePath + WWW.EscapeURL(userName);

            Func<Task<KeyValuePair<string, string>[]>> headerFunc = async () =>
            {
                var token = await RootTokenComm.GetTokenAsync();

                return new[]
                {
                    ObservableHttp.jsonReturnHeader,
                    ObservableHttp.GetAuthHeader(token)
                };
            };
            return SseClient.Create(url, 
                headerFunc, heartbeatTimeout:TimeSpan.FromSeconds(20));
        }
    }
}
