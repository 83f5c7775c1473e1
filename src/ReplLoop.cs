/*
 * A zero-argument function that starts clojure.main/repl with nornerio.internal.repl/init as the
 * :init hook and clojure.core.server/repl-read as the :read function. ReplNamespace binds this
 * class to the accept var, which StartServerFn names as the handler for each server connection.
 */
using System;

using clojure.lang;

[Serializable]
public class ReplLoop : AFunction {
	
	#region Vars
	protected internal static Var ClojureMainReplVar;
	protected internal static Keyword InitKeyword;
	protected internal static Var InitVar;
	protected internal static Keyword ReadKeyword;
	protected internal static Var ReplReadVar;
	#endregion
	
	#region Contructors
	static ReplLoop() {
		ClojureMainReplVar = RT.var("clojure.main","repl");
		InitKeyword = RT.keyword(null,"init");
		InitVar = RT.var("nornerio.internal.repl","init");
		ReadKeyword = RT.keyword(null,"read");
		ReplReadVar = RT.var("clojure.core.server","repl-read");
	}
	
	public ReplLoop() {
	}
	#endregion
	
	#region Methods
	public static object invokeStatic()
	{
	    // Keys and values alternate as keyword arguments; both roots are read at call time, so
	    // rebinding init or repl-read affects the next REPL started.
	    return ((IFn)ClojureMainReplVar.getRawRoot()).invoke(InitKeyword, InitVar.getRawRoot(), ReadKeyword, ReplReadVar.getRawRoot());
	}

	public override object invoke()
	{
	    return invokeStatic();
	}
	
	public override bool HasArity(int n)
	{
		switch (n)
		{
		case 0:
			return true;
		}
		return false;
	}
	#endregion
}
