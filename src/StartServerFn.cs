/*
 * A two-argument function that starts a socket REPL server by calling
 * clojure.core.server/start-server with an options map of :port, :name and :accept. The accept
 * value is the symbol nornerio.internal.repl/accept, which start-server resolves to the var that
 * ReplNamespace binds to ReplLoop, so every connection runs that REPL loop.
 */
using System;

using clojure.lang;

[Serializable]
public class StartServerFn : AFunction {
	
	#region Vars
	protected internal static Var StartServerVar;
	protected internal static Keyword PortKeyword;
	protected internal static Keyword NameKeyword;
	protected internal static Keyword AcceptKeyword;
	protected internal static AFn AcceptSymbol;
	#endregion
	
	#region Contructors
	static StartServerFn() {
		StartServerVar = RT.var("clojure.core.server","start-server");
		PortKeyword = RT.keyword(null,"port");
		NameKeyword = RT.keyword(null,"name");
		AcceptKeyword = RT.keyword(null,"accept");
		// A namespace-qualified symbol rather than a function, because start-server's :accept
		// option expects a symbol to resolve.
		AcceptSymbol = ((AFn)(Symbol.intern("nornerio.internal.repl","accept")));
	}

	public StartServerFn() {
	}
	#endregion
	
	#region Methods
	/// <summary>
	/// Name comes before port; for example, "game" and 5555 build {:port 5555, :name "game",
	/// :accept nornerio.internal.repl/accept}.
	/// </summary>
	public static object invokeStatic(object name, object port)
	{
	    return ((IFn)StartServerVar.getRawRoot()).invoke(RT.mapUniqueKeys(PortKeyword, port, NameKeyword, name, AcceptKeyword, AcceptSymbol));
	}
	
	public override object invoke(object name, object port)
	{
	    return invokeStatic(name, port);
	}
	
	/// <summary>
	/// Only arity 2 is reported as supported, which matches the single invoke override.
	/// </summary>
	public override bool HasArity(int n)
	{
		switch (n)
		{
		case 2:
			return true;
		}
		return false;
	}
	#endregion
}
