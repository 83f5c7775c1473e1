/*
 * A zero-argument Clojure function that runs clojure.core.server/repl-init and then calls
 * clojure.core/apply with require and the root value of nornerio.internal.repl/requires. Each lib
 * spec in that sequence becomes one argument to require. The vars are resolved once in the static
 * constructor, and their roots are read again on every call.
 */
using System;

using clojure.lang;

[Serializable]
public class ApplyReplRequires : AFunction {
	
	#region Vars
	protected internal static Var ReplInitVar;
	protected internal static Var ApplyVar;
	protected internal static Var RequireVar;
	protected internal static Var RequiresVar;
	#endregion
	
	#region Contructors
	static ApplyReplRequires() {
		ReplInitVar = RT.var("clojure.core.server","repl-init");
		ApplyVar = RT.var("clojure.core","apply");
		RequireVar = RT.var("clojure.core","require");
		RequiresVar = RT.var("nornerio.internal.repl","requires");
	}
	
	public ApplyReplRequires() {
	}
	#endregion
	
	#region Methods
	public static object invokeStatic()
	{
	    ((IFn)ReplInitVar.getRawRoot()).invoke();
	    // This runs after repl-init, so the requires load into whichever namespace repl-init
	    // leaves current; the result is require's return value.
	    return ((IFn)ApplyVar.getRawRoot()).invoke(RequireVar.getRawRoot(), RequiresVar.getRawRoot());
	}
	
	public override object invoke()
	{
	    return invokeStatic();
	}
	
	/// <summary>
	/// Only arity 0 is reported as supported.
	/// </summary>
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
