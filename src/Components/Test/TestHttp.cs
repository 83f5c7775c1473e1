/*
 * Runs a repeating network check from the Unity UI once the game is on the home screen. Two loops
 * share one cancellation source. One loop sends a randomly chosen pull request and records its
 * status, elapsed time and timeout flag. The other sends a message event to the current user and
 * waits for it to come back over the server event stream. Each loop pauses waitingSec seconds
 * between rounds and prints a summary when stopped. ToggleTest starts or stops depending on
 * whether a source is held.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Cheers;
using Components;
using GameBase.Http;
using GameBase.Player;
using Nornerio.Bamboo.Network;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Pull.Api;
using Nornerio.Bamboo.ServerEvent;
using Components.Network;
using Components.Parsers.Json;
using Components.Prop.Comm;
using Robertluo;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Tuple = System.Tuple;

namespace Components.Test
{
    public class TestHttp : MonoBehaviour
    {
        [SerializeField]
        private LogListView logView;
        [SerializeField]
        private int waitingSec;

        /// <summary>
        /// Set when a run starts and nulled on stop; ToggleTest reads it to choose between starting
        /// and stopping.
        /// </summary>
        private CancellationTokenSource task;

        private readonly RequestDelegate _httpProxy = BestHttpProxy.RequestDelegate;

        /// <summary>
        /// Each factory builds a fresh requester per call, and the delegate's method name becomes
        /// the test case name.
        /// </summary>
        private readonly Func<PullRequester>[] _requestPool = new Func<PullRequester>[]
        {
            PropComm.GetAllPropertySeedsForSale,
            PropComm.GetSystemInfoRequester,
            PropComm.GetUseablePropertiesRequester
        };
        
        private class TestCase
        {
            public string Name;
            public int ResultCode;
            public int TimeMs;
            public bool IsTimeout;
        }

        /// <summary>
        /// Replaced on every start; only the HTTP loop adds to it.
        /// </summary>
        private List<TestCase> _testCases;

        public void OnWaitingChanged(InputField sender)
        {
            // Non-numeric input makes int.Parse throw; otherwise the value is forced into
            // 10..1200, e.g. 5 becomes 10, and written back so the field shows it.
            waitingSec = Mathf.Clamp(int.Parse(sender.text), 10, 1200);
            sender.text = waitingSec.ToString();
        }

        [ClickMe]
        public void ToggleTest()
        {
            if (task != null)
            {
                StopTest();
            }
            else
            {
                StartTest();
            }
        }
        
        [ClickMe]
        private void StartTest()
        {
            if (!Application.isPlaying)
            {
                logView.Log("启动游戏后进行测试！");
                return;
            }
            // 测试环境和登陆状态测试
            if (Common.AppController.HasInstance == false || SceneLoader.Instance.NowSceneName != SceneType.Home)
            {
                logView.Log("登录到首页后进行测试！");
                return;
            }
            logView.ClearLog();
            _testCases = new List<TestCase>();
            task = new CancellationTokenSource();
            LoopTestHttpRequest();
            LoopTestSSE();
        }
        
        [ClickMe]
        private void StopTest()
        {
            // Cancelling wakes both loops from their delay; clearing the field lets the next
            // toggle start a fresh run.
            task.Cancel();
            task = null;
        }

        private async Task LoopTest(Func<Task> work, Action finish)
        {
            // Captures the current source so this loop keeps following its own run even after the
            // field is cleared or replaced.
            var cancellation = task;
            // Cancellation is only checked between rounds, so a round already under way finishes
            // first.
            while (!cancellation.IsCancellationRequested)
            {
                await work();
                try
                {
                    // A cancel during the pause throws TaskCanceledException, ending the loop at
                    // once instead of after the full wait.
                    await Task.Delay(waitingSec * 1000, cancellation.Token);
                }
                catch (TaskCanceledException)
                {
                    break;
                }
            }
            finish();
        }

        private Task LoopTestHttpRequest()
        {
            return LoopTest(
                async () =>
                {
                    var r = await RandomTestPullRequest();
                    logView.Log($"[Http]{r.Name}-> {r.ResultCode}, {r.TimeMs}, {r.IsTimeout}");
                },
                () =>
                {
                    logView.Log("[Http]Test Finish, Result ---> ");
                    logView.Log($"[Http]Total Count: {_testCases.Count()}");
                    logView.Log($"[Http]Succ: {_testCases.Count(c => c.ResultCode == 200)}");
                    logView.Log($"[Http]Timeout: {_testCases.Count(c => c.IsTimeout)}");
                    // Min, Max and Average cover every recorded case, including failed and
                    // timed-out ones with their measured times.
                    logView.Log($"[Http]Time Min: {_testCases.Min(c => c.TimeMs)}, Max: {_testCases.Max(c => c.TimeMs)}, Avg: {_testCases.Average(c => c.TimeMs):F1}");
                });
        }

        /// <summary>
        /// Seconds; Assert200 and the event wait both multiply it by 1000 before use.
        /// </summary>
        public int timeout = 5;

        private Task LoopTestSSE()
        {
            int total = 0;
            int fail = 0;
            return LoopTest(
                async () =>
                {
                    // Putting the send time in the text lets the checker tell this round's echo
                    // apart from earlier ones.
                    var msg = $"hello at {DateTime.Now}";
                    try
                    {
                        // 发送唤醒包，避免停止服务器动态请求
                        ObservableHttp.ForceRun<Components.ServerEvent.SendEventResp>(Components.ServerEvent.ClientSendEventComm.SendEventToOtherClient(
                            App.database.CurrentUsername,
                            CreateMessageEvent(msg)
                        ));
                        // An echo counts only if it comes from a user hyperlink with the current
                        // username and carries exactly this round's text; timeout is in seconds,
                        // so 5 gives 5000 ms.
                        var b = await WaitSSE(e =>
                        {
                            if (!(e.From is Nornerio.Bamboo.Hyperlink.Types.UserHyperlink user))
                            {
                                return false;
                            }
                            return user.username == App.database.CurrentUsername && e.Message == msg;
                        }, timeout * 1000L);
                        if (!b)
                        {
                            ++fail;
                        }
                        logView.Log($"[SSE]test echo: {b}");
                    }
                    catch (Exception e)
                    {
                        logView.Log($"[SSE]test fail: {e}");
                        ++fail;
                    }
                    finally
                    {
                        // The round is counted whether it echoed, timed out or threw.
                        ++total;
                    }
                },
                () =>
                {
                    logView.Log($"[SSE]test finish, total: {total}, failed: {fail}");
                });
        }

        private async Task<bool> WaitSSE(Func<ServerEventData, bool> checker, long timeoutMs)
        {
            try
            {
                // Raw JSON events are parsed and cast, and the first one that passes the checker
                // completes the task; an error from any stage, including the timeout, is caught
                // and reported as false.
                await Components.ServerEvent.ServerEventCommNew.EventsJsonString
                    .Timeout(TimeSpan.FromMilliseconds(timeoutMs))
                    .Select(JsonSmartParser.Parse<IServerEvent>)
                    .Cast<IServerEvent, ServerEventData>()
                    .FirstOrDefault(checker)
                    .ToTask();
                return true;
            }
            catch
            {
                return false;
            }
        }
        
        private async Task<TestCase> RandomTestPullRequest()
        {
            // The integer Range excludes its upper bound, so the index is always inside the pool.
            var func = _requestPool[UnityEngine.Random.Range(0, _requestPool.Length)];
            var cas = new TestCase {Name = func.Method.Name};
            // The timing covers the whole Assert200 call, token fetch included, not only the
            // request.
            var sw = Stopwatch.StartNew();
            var (isTimeout, resultCode) = await Assert200(func());
            sw.Stop();
            cas.ResultCode = resultCode;
            cas.TimeMs = (int)sw.ElapsedMilliseconds;
            cas.IsTimeout = isTimeout; 
            _testCases.Add(cas);
            return cas;
        }

        internal static Edn CreateMessageEvent(string msg)
        {
            // Builds an EDN map whose single event/message keyword holds the text.
            return Edn.MapOf(Tuple.Create(EdnHelper.ParseKw("event/message"), Edn.NewEString(msg)));
        }
        
        /// <summary>
        /// Returns (isTimeout, statusCode): 200 on success, the real code when a non-200 response
        /// is rejected, and -1 for network or other failures, with the flag set only for a network
        /// timeout.
        /// </summary>
        private async Task<(bool, int)> Assert200(PullRequester requester)
        {
            var toSetTimeOutMsReq = requester.SetTimeout(timeout * 1000, timeout * 1000);
            
            try
            {
                var token = await RootTokenComm.GetTokenAsync();
                // The validator makes any non-200 response throw
                // ResponseValidationFailedException, whose response supplies the code.
                await toSetTimeOutMsReq.SetToken(token).SetResponseValidator(resp => resp.GetStatusCode() == 200).Execute();
                return (false, 200);
            }
            catch (ResponseValidationFailedException e)
            {
                return (false, e.Response.GetStatusCode());
            }
            catch (NetworkException e)
            {
                return (e.Error == NetworkError.Timeout, -1);
            }
            catch
            {
                return (false, -1);
            }
        }
    }
}
