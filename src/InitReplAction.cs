/*
 * A zero-argument function that refers clojure.core into the current namespace and then requires
 * clojure.core.server under the alias s, together with arcadia.core. Both calls run inside their
 * own thread-binding frame.
 */
using System;

using clojure.lang;
using Tuple = clojure.lang.Tuple;

[Serializable]
public class InitReplAction : AFunction {
	
	#region Vars
	protected internal static Var ReferVar;
	protected internal static AFn CoreNsSymbol;
	protected internal static Var RequireVar;
	protected internal static AFn ServerRequireSpec;
	protected internal static AFn ArcadiaCoreSpec;
	#endregion
	
	#region Contructors
	static InitReplAction() {
		ReferVar = RT.var("clojure.core","refer");
		CoreNsSymbol = ((AFn)(Symbol.intern(null,"clojure.core")));
		RequireVar = RT.var("clojure.core","require");
		// Builds the lib spec [clojure.core.server :as s]; ArcadiaCoreSpec on the next line is the
		// bare spec [arcadia.core].
		ServerRequireSpec = ((AFn)(Tuple.create(Symbol.intern(null,"clojure.core.server"),RT.keyword(null,"as"),Symbol.intern(null,"s"))));
		ArcadiaCoreSpec = ((AFn)(Tuple.create(Symbol.intern(null,"arcadia.core"))));
	}
	
	public InitReplAction() {
	}
	#endregion
	
	#region Methods
	public static object invokeStatic()
	{
	    // Pushes an empty binding frame so that the popThreadBindings in finally always has a
	    // matching frame to remove, even when refer or require throws.
	    Var.pushThreadBindings(PersistentArrayMap.EMPTY);
	    try
	    {
	        ((IFn)ReferVar.getRawRoot()).invoke(CoreNsSymbol);
	        return ((IFn)RequireVar.getRawRoot()).invoke(ServerRequireSpec, ArcadiaCoreSpec);
	    }
	    finally
	    {
	        Var.popThreadBindings();
	    }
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
