// Stand-in for ClojureCLR's clojure.core.server and clojure.main/repl: a socket server on the loopback port it is
// given that hands each connection to its :accept fn with *in* and *out* bound to the connection. The REPL reads
// lines but cannot read or evaluate Clojure text (that is the real runtime's); it says so on the connection.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace clojure.lang
{
    public static class Server
    {
        sealed class Running { public TcpListener Listener; public bool Stopped; public readonly List<TcpClient> Clients = new List<TcpClient>(); }
        static readonly ConcurrentDictionary<string, Running> Servers = new ConcurrentDictionary<string, Running>();
        public static readonly Keyword RequestPrompt = Keyword.intern(null, "repl/request-prompt");
        public static readonly Keyword RequestExit = Keyword.intern(null, "repl/request-exit");
        static Keyword K(string n) { return Keyword.intern(null, n); }
        static void Def(string ns, string name, Func<object[], object> body) { RT.var(ns, name).bindRoot(new CoreFn(ns + "/" + name, body)); }

        internal static void Load()
        {
            Def("clojure.core.server", "start-server", a => StartServer((IPersistentMap)a[0]));
            Def("clojure.core.server", "stop-server", a => a.Length == 0 ? StopAll() : StopServer(a[0]?.ToString()));
            Def("clojure.core.server", "repl-init", a => { ((IFn)RT.var("clojure.core", "in-ns").deref()).invoke(Symbol.intern("user")); return null; });
            // Reads one line of the request; at the end of input it asks the REPL to exit.
            Def("clojure.core.server", "repl-read", a =>
            {
                var line = ((TextReader)RT.InVar.deref()).ReadLine();
                return line == null ? a[1] : line;
            });
            Def("clojure.main", "repl", a =>
            {
                var opts = RT.map(a);
                var init = RT.get(opts, K("init"));
                var read = RT.get(opts, K("read")) ?? RT.var("clojure.core.server", "repl-read").deref();
                var output = (TextWriter)RT.OutVar.deref();
                Var.pushThreadBindings(RT.mapUniqueKeys(RT.CurrentNSVar, RT.CurrentNSVar.deref()));
                try
                {
                    if (init != null) ((IFn)init).invoke();
                    while (true)
                    {
                        output.Write(Compiler.CurrentNamespace + "=> ");
                        output.Flush();
                        var input = ((IFn)read).invoke(RequestPrompt, RequestExit);
                        if (input == RequestExit) return null;
                        if (input == RequestPrompt) continue;
                        output.WriteLine("This runtime cannot read or evaluate Clojure text.");
                        output.Flush();
                    }
                }
                finally { Var.popThreadBindings(); }
            });
        }

        /// <summary>Listens on 127.0.0.1 at :port; each connection runs :accept (a symbol naming a var) with :args.</summary>
        static object StartServer(IPersistentMap opts)
        {
            var name = RT.get(opts, K("name"))?.ToString();
            var port = Convert.ToInt32(RT.get(opts, K("port")));
            var accept = (Symbol)RT.get(opts, K("accept"));
            var args = RT.get(opts, K("args"));
            var running = new Running { Listener = new TcpListener(IPAddress.Loopback, port) };
            running.Listener.Start();
            Servers[name] = running;
            var thread = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = running.Listener.AcceptTcpClient(); }
                    catch (Exception) { return; }
                    lock (running.Clients)
                    {
                        // A connection accepted while the server stops is closed, not served.
                        if (running.Stopped) { client.Client.Close(0); return; }
                        running.Clients.Add(client);
                    }
                    new Thread(() => Serve(client, accept, args)) { IsBackground = true, Name = "Clojure Connection " + name }.Start();
                }
            }) { IsBackground = true, Name = "Clojure Server " + name };
            thread.Start();
            return running.Listener;
        }

        static void Serve(TcpClient client, Symbol accept, object args)
        {
            using (client)
            {
                NetworkStream stream;
                try { stream = client.GetStream(); }
                catch (Exception) { return; } // closed by a stop before it was served
                var input = new StreamReader(stream, new UTF8Encoding(false));
                var output = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
                Var.pushThreadBindings(RT.mapUniqueKeys(RT.InVar, input, RT.OutVar, output, RT.CurrentNSVar, RT.CurrentNSVar.deref()));
                try { RT.var(accept.Namespace, accept.Name).applyTo(RT.seq(args)); }
                catch (Exception e) { try { output.WriteLine(e.Message); } catch (Exception) { } }
                finally { Var.popThreadBindings(); }
            }
        }

        /// <summary>Closes the named server's listening socket and its connections at once (a reset, also where a
        /// thread is blocked on them), so the port refuses connections when it returns; true when it was running.</summary>
        static object StopServer(string name)
        {
            Running r;
            if (name == null || !Servers.TryRemove(name, out r)) return null;
            lock (r.Clients)
            {
                r.Stopped = true;
                r.Listener.Stop();
                foreach (var c in r.Clients) c.Client?.Close(0);
            }
            return true;
        }

        static object StopAll()
        {
            foreach (var n in Servers.Keys) StopServer(n);
            return null;
        }
    }
}
