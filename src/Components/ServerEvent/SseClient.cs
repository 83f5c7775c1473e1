/*
 * Turns a server-sent-events stream into an observable of message data strings. Each subscription
 * builds its own EventSource and wires it through the Setup extension methods. It then fetches
 * headers asynchronously before opening a POST request. On an error, the source is reopened after
 * the server's reconnection time. With a heartbeat timeout, a silent gap also forces a reopen.
 * Both paths share one routine that closes the source and rebuilds the request. Disposing the
 * subscription cancels the shared token and closes the source. Open, close and error events are
 * logged and reported through GAImportServerEvent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP;
using BestHTTP.ServerSentEvents;
using Nornerio.Bamboo.Debug;
using UniRx;

namespace Components.ServerEvent
{
    public static class SseClient
    {
        /// <summary>
        /// Optional. Every use goes through ?., so leaving it null just silences logging.
        /// </summary>
        public static ILogger Logger { get; set; }
        
        const string Tag = "#SseClient#";
        
        /// <summary>
        /// Nothing connects until someone subscribes, and each subscriber gets a separate
        /// connection. A null heartbeatTimeout disables the silence check. A null or empty postData
        /// sends no body.
        /// </summary>
        public static IObservable<string> Create(string url, Func<Task<KeyValuePair<string, string>[]>> getHeadersFunc, string postData = null,
            TimeSpan? heartbeatTimeout = null)
        {
            return Observable.Create<string>(obs =>
            {
                // Shared by the error-reconnect delay and OnReconnect's wait. Cancelling it on
                // dispose stops any reopen that is still pending.
                var cts = new CancellationTokenSource();

                // Every log line carries the tag, URL and post body, so entries from several
                // streams can be told apart.
                string BuildLog(string logStr) => $"{Tag} url:{url} {postData ?? string.Empty} {logStr}";

                // A failure in the caller's header function reaches the subscriber as OnError. It
                // is then rethrown, so the continuation in SetupRequestAndOpen sees a faulted task
                // and does not open.
                async Task<KeyValuePair<string, string>[]> GetHeaders()
                {
                    try
                    {
                        return await getHeadersFunc();
                    }
                    catch (Exception e)
                    {
                        obs.OnError(e);
                        throw;
                    }
                }

                async void OnReconnect(EventSource es)
                {
                    // Closes before reopening so the request is rebuilt; if closing has not
                    // finished, waits 50 ms, and stops quietly if disposed meanwhile.
                    es.Close();
                    if (es.State != States.Closed)
                    {
                        try
                        {
                            await Task.Delay(TimeSpan.FromMilliseconds(50), cts.Token);
                        }
                        catch (OperationCanceledException)
                        {
                            return;
                        }
                    }
                    Logger?.LogError(BuildLog("Reconnect"));
                    es.SetupRequestAndOpen(GetHeaders, postData);
                }
                
                // Handlers are attached in this order. For OnError, the report and log handlers
                // are therefore added before the reconnect handler.
                var sse = new EventSource(new Uri(url))
                    .SetupReport(BuildLog).SetupLog(BuildLog)
                    .SetupMessageProcess(obs)
                    .SetupErrorReconnect(cts, OnReconnect)
                    .SetupHeartbeatReconnect(heartbeatTimeout, OnReconnect, BuildLog);

                sse.SetupRequestAndOpen(GetHeaders, postData);

                // The token is cancelled before closing, so waiting delays and continuations end.
                // A change to the Closing state also drops the heartbeat timer.
                return Disposable.Create(() =>
                {
                    Logger?.Log(BuildLog("Dispose"));
                    cts.Cancel();
                    sse.Close();
                });
            });
        }

        /// <summary>
        /// Works on the source's existing InternalRequest, so each reopen sets the method, body and
        /// headers on the same request again. When postData is null or empty, RawData is left as it
        /// was.
        /// </summary>
        static void SetupRequestAndOpen(this EventSource es, Func<Task<KeyValuePair<string, string>[]>> getHeadersFunc, string postData = null)
        {
            es.InternalRequest.MethodType = HTTPMethods.Post;
            if (!string.IsNullOrEmpty(postData))
            {
                es.InternalRequest.RawData = Encoding.UTF8.GetBytes(postData);
            }

            // Open runs only after the header task completes, on whatever thread the continuation
            // gets; a faulted header task is logged and the stream is not opened.
            getHeadersFunc()
                .ContinueWith(t =>
                {
                    if (t.IsFaulted || t.IsCanceled)
                    {
                        Logger?.LogError($"{Tag} {t.Exception}");
                        return;
                    }
                    t.Result.ForEach(header => { es.InternalRequest.SetHeader(header.Key, header.Value); });
                    es.Open();
                });
        }

        static EventSource SetupMessageProcess(this EventSource es, IObserver<string> observer)
        {
            // Only the Data part of each message is forwarded. No OnCompleted is ever sent from
            // this class, so the sequence ends only through an error or disposal.
            es.OnMessage += (s, message) => { observer.OnNext(message.Data); };

            return es;
        }

        static EventSource SetupErrorReconnect(this EventSource es, CancellationTokenSource cts,  Action<EventSource> reopen)
        {
            // Returning false declines the library's own retry. Reopening then happens only
            // through the error handler below and the heartbeat timeout.
            es.OnRetry += s => false;
            es.OnError += (s, error) =>
            {
                // Waits the server-given reconnection time before reopening on the main thread (the
                // header function reads the shared token cache); the token stops both the delay and
                // the continuation after dispose.
                Task.Delay(s.ReconnectionTime, cts.Token).ContinueWith(t => { reopen(es); },
                    cts.Token, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
            };
            return es;
        }

        static EventSource SetupHeartbeatReconnect(this EventSource es, TimeSpan? timeout, Action<EventSource> reconnect,
            Func<string, string> buildLog)
        {
            // Without a timeout, no heartbeat handlers are added and a silent stream is never
            // reopened.
            if (!timeout.HasValue)
            {
                return es;
            }
            
            // Holds the timer subscription for the current connection. It is replaced on each open
            // and disposed when the state becomes Closing.
            var dispose = Disposable.Empty;

            var subject = new Subject<DateTime>();
            es.OnOpen += s =>
            {
                // Timeout fails when no value arrives within the window after subscribing or after
                // the last value. For example, with 30 s, a stream that goes 30 s without a
                // message or comment triggers a reconnect. The subject itself never errors, so
                // this handler only runs on timeouts.
                dispose = subject.Timeout(timeout.Value).Subscribe(t => { }, exception =>
                {
                    Logger?.LogWarning(buildLog("HeartbeatTimeout"));
                    reconnect(es);
                });
            };
            es.OnStateChanged += (source, state, newState) =>
            {
                if (States.Closing == newState)
                {
                    dispose.Dispose();
                }
            };
            // Comments count as heartbeats, so server keep-alive comments alone keep the
            // connection from timing out.
            es.OnComment += (s, comment) => { subject.OnNext(DateTime.UtcNow); };
            es.OnMessage += (s, message) => { subject.OnNext(DateTime.UtcNow); };

            return es;
        }

        static EventSource SetupReport(this EventSource es, Func<string, string> buildLog)
        {
            es.OnOpen += s =>
            {
                // Reports the subscription as active on open and inactive on close.
                GAImportServerEvent.Subcribe(true);
            };
            
            es.OnClosed += s =>
            {
                GAImportServerEvent.Subcribe(false);
            };
            
            es.OnError += (s, error) =>
            {
                HandleError(s, error, buildLog);
            };
            return es;
        }

        static EventSource SetupLog(this EventSource es, Func<string, string> buildLog)
        {
            es.OnOpen += s => Logger?.Log(buildLog("OnOpen"));

            es.OnClosed += s => { Logger?.Log(buildLog("OnClosed")); };

            es.OnMessage += (s, message) => { Logger?.Log(buildLog($"{nameof(EventSource.OnMessage)}: {message}")); };

            es.OnStateChanged += (s, oldState, newState) =>
            {
                Logger?.Log(buildLog($"{nameof(EventSource.OnStateChanged)}: {oldState} => {newState}"));
            };

            es.OnError +=
                (s, error) =>
                {
                    Logger?.Log(buildLog($"{nameof(EventSource.OnError)}:{error} {es.InternalRequest?.Exception}"));
                };

            es.OnComment += (s, comment) => Logger?.Log(buildLog($"{nameof(EventSource.OnComment)}:{comment}"));

            return es;
        }
        
        /// <summary>
        /// Works out an exception type for the report. With no request exception, it stays
        /// "Unknown" and the error text is logged. A message containing RST_STREAM gives
        /// "RST_STREAM". Otherwise the exception's type name is used, and the text is also logged
        /// only for a plain Exception, not a subclass. Every call ends with one report of the type,
        /// state name and URI host.
        /// </summary>
        static void HandleError(EventSource eventSource, string error, Func<string, string> buildLog)
        {
            HTTPRequest request = eventSource.InternalRequest;
            string stateStr = eventSource.State.ToString();
            string host = eventSource.Uri.Host;

            string exceptionType = "Unknown";
            
            if(request?.Exception == null)
            {
                GAImportServerEvent.LogError(buildLog(error));
            }
            else if (request.Exception.Message.Contains("RST_STREAM"))
            {
                exceptionType = "RST_STREAM";
            }
            else
            {
                Type type = request.Exception.GetType();
                exceptionType = type.Name;
                if (type == typeof(Exception))
                {
                    GAImportServerEvent.LogError(buildLog(error));
                }
            } 

            // 上报
            GAImportServerEvent.ReportError(exceptionType, stateStr, host);
        }
    }
}
