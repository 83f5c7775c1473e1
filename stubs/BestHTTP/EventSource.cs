// Stand-in for BestHTTP (BestHTTP.ServerSentEvents.EventSource): a plain Server-Sent Events reader over
// System.Net.Http. It opens InternalRequest's Uri with its method, headers and body, reads the text/event-stream
// line by line, and raises its events on the player's thread through EngineLoop.Post. On an error it raises
// OnError, then retries after ReconnectionTime unless OnRetry answers false.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP.ServerSentEvents
{
    public delegate void OnGeneralEventDelegate(EventSource eventSource);
    public delegate void OnMessageDelegate(EventSource eventSource, Message message);
    public delegate void OnErrorDelegate(EventSource eventSource, string error);
    public delegate bool OnRetryDelegate(EventSource eventSource);
    /// <summary>
    /// Nothing in this stub raises this delegate or sorts messages by their event name; every
    /// message goes to OnMessage, whereas BestHTTP's EventSource also lets a handler of this type
    /// be registered for one event name through On.
    /// </summary>
    public delegate void OnEventDelegate(EventSource eventSource, Message message);
    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);
    public delegate void OnCommentDelegate(EventSource eventSource, string comment);

    public enum States
    {
        Initial,
        Connecting,
        Open,
        Retrying,
        Closing,
        Closed,
    }

    public class EventSource
    {
        States _state = States.Initial;
        CancellationTokenSource _cts;
        int _generation;

        /// <summary>
        /// The readBufferSizeOverride argument is ignored in this stub, which reads through a
        /// StreamReader, while BestHTTP uses it to size its read buffer.
        /// </summary>
        public EventSource(Uri uri, int readBufferSizeOverride = 0)
        {
            Uri = uri;
            ReconnectionTime = TimeSpan.FromMilliseconds(2000);
            InternalRequest = new HTTPRequest(uri, HTTPMethods.Get);
            InternalRequest.SetHeader("Accept", "text/event-stream");
            InternalRequest.SetHeader("Cache-Control", "no-cache");
        }

        public Uri Uri { get; private set; }
        public TimeSpan ReconnectionTime { get; set; }
        public string LastEventId { get; private set; }
        public HTTPRequest InternalRequest { get; private set; }

        public States State
        {
            get => _state;
            private set
            {
                var old = _state;
                if (old == value)
                {
                    return;
                }
                _state = value;
                OnStateChanged?.Invoke(this, old, value);
            }
        }

        public event OnGeneralEventDelegate OnOpen;
        public event OnMessageDelegate OnMessage;
        public event OnErrorDelegate OnError;
        public event OnRetryDelegate OnRetry;
        public event OnGeneralEventDelegate OnClosed;
        public event OnStateChangedDelegate OnStateChanged;
        public event OnCommentDelegate OnComment;

        public void Open()
        {
            if (State != States.Initial && State != States.Retrying && State != States.Closed)
            {
                return;
            }
            State = States.Connecting;
            _cts?.Cancel();
            _cts = new CancellationTokenSource();
            int generation = ++_generation;
            var token = _cts.Token;
            if (!string.IsNullOrEmpty(LastEventId))
            {
                InternalRequest.SetHeader("Last-Event-ID", LastEventId);
            }
            Task.Run(() => ReadAsync(generation, token));
        }

        public void Close()
        {
            if (State == States.Closing || State == States.Closed)
            {
                return;
            }
            State = States.Closing;
            ++_generation;
            _cts?.Cancel();
            State = States.Closed;
            OnClosed?.Invoke(this);
        }

        void Post(int generation, Action action)
        {
            EngineLoop.Post(() =>
            {
                if (generation == _generation)
                {
                    action();
                }
            });
        }

        async Task ReadAsync(int generation, CancellationToken token)
        {
            string error = null;
            try
            {
                HTTPManager.CheckReachable(InternalRequest.Uri);
                using (var client = InternalRequest.BuildClient())
                using (var message = InternalRequest.BuildMessage())
                using (var answer = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false))
                {
                    InternalRequest.KeepCookies(answer);
                    if ((int)answer.StatusCode != 200)
                    {
                        error = $"Request Finished Successfully, but the server sent an error. Status Code: {(int)answer.StatusCode}-{answer.ReasonPhrase}";
                    }
                    else
                    {
                        Post(generation, () =>
                        {
                            State = States.Open;
                            OnOpen?.Invoke(this);
                        });
                        using (var stream = await answer.Content.ReadAsStreamAsync(token).ConfigureAwait(false))
                        using (var reader = new StreamReader(stream, Encoding.UTF8))
                        {
                            await ParseAsync(reader, generation, token).ConfigureAwait(false);
                        }
                        error = "Connection closed by the server";
                    }
                }
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                return;
            }
            catch (Exception ex)
            {
                error = "Request Finished with Error! " + ex.Message;
            }
            Post(generation, () => Failed(error));
        }

        async Task ParseAsync(StreamReader reader, int generation, CancellationToken token)
        {
            Message current = null;
            var data = new StringBuilder();
            string line;
            while ((line = await reader.ReadLineAsync(token).ConfigureAwait(false)) != null)
            {
                if (line.Length == 0)
                {
                    if (current != null)
                    {
                        current.Data = data.ToString();
                        var message = current;
                        Post(generation, () =>
                        {
                            if (message.Id != null)
                            {
                                LastEventId = message.Id;
                            }
                            if (message.Retry > TimeSpan.Zero)
                            {
                                ReconnectionTime = message.Retry;
                            }
                            OnMessage?.Invoke(this, message);
                        });
                    }
                    current = null;
                    data.Clear();
                    continue;
                }
                if (line[0] == ':')
                {
                    var comment = line.Substring(1).TrimStart();
                    Post(generation, () => OnComment?.Invoke(this, comment));
                    continue;
                }
                int colon = line.IndexOf(':');
                string field = colon < 0 ? line : line.Substring(0, colon);
                string value = colon < 0 ? string.Empty : line.Substring(colon + 1);
                if (value.StartsWith(" "))
                {
                    value = value.Substring(1);
                }
                current ??= new Message();
                switch (field)
                {
                    case "id":
                        current.Id = value;
                        break;
                    case "event":
                        current.Event = value;
                        break;
                    case "data":
                        if (data.Length > 0)
                        {
                            data.Append('\n');
                        }
                        data.Append(value);
                        break;
                    case "retry":
                        if (int.TryParse(value, out int ms))
                        {
                            current.Retry = TimeSpan.FromMilliseconds(ms);
                        }
                        break;
                }
            }
        }

        void Failed(string error)
        {
            if (State == States.Closing || State == States.Closed)
            {
                return;
            }
            OnError?.Invoke(this, error);
            if (OnRetry != null && !OnRetry(this))
            {
                State = States.Closed;
                OnClosed?.Invoke(this);
                return;
            }
            State = States.Retrying;
            int generation = _generation;
            Task.Delay(ReconnectionTime).ContinueWith(_ => Post(generation, () =>
            {
                if (State == States.Retrying)
                {
                    Open();
                }
            }));
        }
    }
}
