// Tests for the Clojure runtime parts: nornerio.internal.repl started by
// Components.Clojure.ClojureHelper, and the protocol dispatchers (DataScript.cs).
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using clojure.lang;
using Components.Clojure;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UniRx;
using Components;
using Components.QA;
using Components.Network;
using GameBase;
using Nornerio.Bamboo.Authorization;
using Nornerio.Bamboo.Network;
using Xunit;

public class ClojureTests
{
    /// <summary>
    /// StartREPL is expected to listen on this fixed loopback port; the test connects to it and,
    /// after the stop, expects it to be closed.
    /// </summary>
    const int ReplPort = 37221;

    [Fact]
    public void StartReplLoadsTheNamespaceAndServesTheLoopbackPort()
    {
        ClojureHelper.InitRuntime();
        ClojureHelper.StartREPL();
        try
        {
            // The var's root is a Ref, and the Ref holds the set of loaded namespace symbols, so
            // two derefs are needed to reach the set.
            var loaded = (IPersistentSet)((Ref)RT.var("clojure.core", "*loaded-libs*").deref()).deref();
            Assert.True(loaded.contains(Symbol.intern("nornerio.internal.repl")));
            // The var's raw root is checked rather than calling it, so the test sees which
            // function type backs init.
            Assert.IsType<ApplyReplRequires>(RT.var("nornerio.internal.repl", "init").getRawRoot());
            Assert.Equal("A sequence of lib specs that are applied to `require`\n when a new command-line REPL is started.",
                RT.var("nornerio.internal.repl", "requires").meta().valAt(RT.keyword(null, "doc")));

            using (var client = new TcpClient("127.0.0.1", ReplPort))
            {
                var stream = client.GetStream();
                // A server that stays silent makes the read fail after 5 s instead of hanging the
                // test.
                stream.ReadTimeout = 5000;
                var reader = new StreamReader(stream, Encoding.UTF8);
                var writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
                // The prompt ends with "=> " and no newline, so it is read character by character;
                // ReadLine would wait for a line end that never comes.
                Assert.Equal("user=> ", ReadPrompt(reader));
                writer.WriteLine("(+ 1 2)");
                // The server answers an input line with an error line rather than a result, and
                // the test expects that line.
                Assert.Contains("cannot read or evaluate", reader.ReadLine());

                // The stop closes the port and the open connection at once: a new connection is refused right
                // after it, and this one's input ends (reset) well before the read timeout.
                ClojureHelper.StopREPL();
                // The port is refused straight after the stop, with no wait between.
                Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", ReplPort));
                // With the shorter timeout a still-open connection throws an IOException whose
                // inner SocketException is a timeout, not a reset, so the assertion below fails.
                stream.ReadTimeout = 2000;
                // The loop reads until Read returns -1; a null exception means the input ended
                // cleanly.
                var end = Record.Exception(() => { while (reader.Read() >= 0) { } });
                // Either a clean end or a connection reset passes; the exception text is the
                // failure message.
                Assert.True(end == null || (end.InnerException as SocketException)?.SocketErrorCode == SocketError.ConnectionReset, end?.ToString());
            }
        }
        finally
        {
            // The stop also runs when an assertion fails, so the fixed port is not left open for
            // the next test; here it follows the stop inside the block, making a second stop in a
            // row.
            ClojureHelper.StopREPL();
        }
    }

    /// <summary>
    /// Appends one character at a time until the text ends with "=&gt; ", e.g. "user=&gt; ".
    /// </summary>
    static string ReadPrompt(StreamReader reader)
    {
        var sb = new StringBuilder();
        while (!sb.ToString().EndsWith("=> ")) sb.Append((char)reader.Read());
        return sb.ToString();
    }

    [Fact]
    public void StopReplWithoutServerAnswersNil()
    {
        ClojureHelper.InitRuntime();
        // A server name that was never started gives nil, so the stop answers null rather than
        // throwing.
        Assert.Null(ClojureHelper.RequireAndInvokeClojure("nornerio.internal.repl", "stop-server", "no-such-server"));
    }

    [Fact]
    public void RequireOfUnknownNamespaceThrows()
    {
        ClojureHelper.InitRuntime();
        // The exception from requiring a missing namespace is not caught and reaches the caller.
        Assert.Throws<FileNotFoundException>(() => ClojureHelper.RequireAndInvokeClojure("no.such.namespace", "f"));
    }

    /// <summary>
    /// Implements both protocol interfaces directly, and each method returns a string that names
    /// it, so the assertions can tell which implementation ran.
    /// </summary>
    sealed class Conjable : datascript.impl.core.ITransientCollection, datascript.impl.core.ISeqable
    {
        public object _conj_BANG_(object x) { return "conj " + x; }
        public object _seq() { return "seq"; }
    }

    /// <summary>
    /// Builds the protocol map as :var plus :impls, a map from type to a map of method keyword to
    /// function; with no impls given, dispatch can only go through the interface. The var is
    /// ITransientCollection even for -seq.
    /// </summary>
    static MethodImplCache Cache(string method, IPersistentMap impls = null)
    {
        var protocol = RT.map(RT.keyword(null, "var"), RT.var("datascript.impl.core", "ITransientCollection"), RT.keyword(null, "impls"), impls ?? PersistentArrayMap.EMPTY);
        return new MethodImplCache(Symbol.intern(method), (IPersistentMap)protocol, RT.keyword(null, method));
    }

    [Fact]
    public void DispatcherCallsTheInterfaceImplementationAndCachesItPerType()
    {
        // The cache is empty for Conjable before the first call and holds a
        // TransientCollectionConjFn after it, so the second call goes through the cached function.
        // The arguments are longs, as Clojure integers are.
        var invoker = (TransientCollectionInvoker)TransientCollectionFnFactory.invokeStatic(Cache("-conj!"));
        Assert.Null(invoker.__methodImplCache.fnFor(typeof(Conjable)));
        Assert.Equal("conj 1", invoker.invoke(new Conjable(), 1L));
        Assert.IsType<TransientCollectionConjFn>(invoker.__methodImplCache.fnFor(typeof(Conjable)));
        Assert.Equal("conj 2", invoker.invoke(new Conjable(), 2L));

        var seqable = (SeqableInvoker)SeqableFnFactory.invokeStatic(Cache("-seq"));
        Assert.Equal("seq", seqable.invoke(new Conjable()));
    }

    [Fact]
    public void DispatcherUsesAnExtensionAndThrowsForATypeWithNone()
    {
        // The extension takes its arguments as an array, so "a" and "b" give "a+b".
        var viaExtension = new CoreFn("conj-string", a => a[0] + "+" + a[1]);
        var impls = RT.map(typeof(string), RT.map(RT.keyword(null, "-conj!"), viaExtension));
        var invoker = (TransientCollectionInvoker)TransientCollectionFnFactory.invokeStatic(Cache("-conj!", (IPersistentMap)impls));
        Assert.Equal("a+b", invoker.invoke("a", "b"));
        // Int64 has no entry in the impls and no interface, so the call throws, naming the method
        // and the type.
        var e = Assert.Throws<ArgumentException>(() => invoker.invoke(42L, "b"));
        Assert.Contains("No implementation of method: :-conj!", e.Message);
        Assert.Contains("System.Int64", e.Message);
    }

    [Fact]
    public void ProtocolVarIsDefinedOnlyOnce()
    {
        // The first call defines the var and returns it; every later call gives null.
        var first = SeqableVarHolder.invokeStatic();
        Assert.Same(RT.var("datascript.impl.core", "ISeqable"), first);
        Assert.Null(SeqableVarHolder.invokeStatic());
        // The line metadata recorded for the protocol var is checked as 83.
        Assert.Equal(83, RT.var("datascript.impl.core", "ISeqable").meta().valAt(RT.keyword(null, "line")));
    }

    static readonly int ChatPort = FreePort();

    /// <summary>
    /// Binds port 0 so the system picks a free port, reads it back, then releases it for the
    /// HttpListener to take.
    /// </summary>
    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    [Fact]
    public void LiveServiceChatUrlAsksTheChatServiceWithTheUsersToken()
    {
        EngineLoop.Reset();
        var server = "http://127.0.0.1:" + ChatPort;
        // Token and chat requests both go to the local listener, told apart by path.
        TokenManager.ServerAddress = server;
        QAWebComm.ChatServer = server;
        HttpProxy.CommDelegate = BestHttpProxy.RequestDelegate;
        // A logged-in user is needed for a token to be asked for and sent as the Bearer header.
        App.database.OnUserLogin(TLoginInfo.BuildWithPwdMD5("ann", "0123abcd"));
        string chatQuery = null, chatAuth = null;
        using (var listener = new HttpListener())
        {
            listener.Prefixes.Add(server + "/");
            listener.Start();
            Task.Run(async () =>
            {
                // every request is answered while the test runs (the app's own updater may ask for a token too)
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    // When the listener is disposed at the end of the using block, the pending
                    // wait throws and the loop returns.
                    try { ctx = await listener.GetContextAsync(); } catch (Exception) { return; }
                    string answer = "{\"access_token\":\"t0\"}";
                    if (ctx.Request.Url.AbsolutePath != "/token")
                    {
                        chatQuery = ctx.Request.Url.PathAndQuery;
                        chatAuth = ctx.Request.Headers["Authorization"];
                        answer = "\"http://127.0.0.1/chat/" + ctx.Request.QueryString["enter-url"] + "\"";
                    }
                    var bytes = Encoding.UTF8.GetBytes(answer);
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            });

            ClojureHelper.InitRuntime();
            var chatUrl = (IObservable<string>)ClojureHelper.RequireAndInvokeClojure("nornerio.live-service", "chat-url", "lobby");
            Assert.IsType<ChatUrlFunction>(RT.var("nornerio.live-service", "chat-url").getRawRoot());
            string url = null;
            Exception error = null;
            chatUrl.Subscribe(u => url = u, e => error = e);
            // Pumps the engine loop with a 10 ms sleep per round, for at most 2000 rounds (about
            // 20 s plus frame time), until a URL or an error arrives.
            for (int i = 0; i < 2000 && url == null && error == null; i++) { EngineLoop.Frame(); Thread.Sleep(10); }
            Assert.Null(error);
            Assert.Equal("http://127.0.0.1/chat/lobby", url);
            // The chat call must put the area in the enter-url query parameter of this path.
            Assert.Equal("/customer/live800/chat-url?enter-url=lobby", chatQuery);
            Assert.Equal("Bearer t0", chatAuth);
        }
    }
}
