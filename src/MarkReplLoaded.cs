using System;

using clojure.lang;

[Serializable]
public class MarkReplLoaded : AFunction
{
	#region Vars
	protected internal static Var CommuteVar;
	protected internal static Var DerefVar;
	protected internal static Var LoadedLibsVar;
	protected internal static Var ConjVar;
	protected internal static AFn NornerioReplSymbol;
	#endregion
	
	#region Contructors
	static MarkReplLoaded() {
		CommuteVar = RT.var("clojure.core","commute");
		DerefVar = RT.var("clojure.core","deref");
		LoadedLibsVar = RT.var("clojure.core","*loaded-libs*");
		ConjVar = RT.var("clojure.core","conj");
		// The symbol carries the namespace doc string as metadata; Clojure equality ignores
		// metadata, so set membership depends only on the name.
		NornerioReplSymbol = ((AFn)(((IObj)(Symbol.intern(null,"nornerio.internal.repl")).withMeta(((IPersistentMap)(RT.map(RT.keyword(null,"doc"),"黄金岛平台内部 REPL 实现，本单元自定义 REPL 行为")))))));
	}
	
	public MarkReplLoaded() {
	}
	#endregion
	
	#region Methods
	public static object invokeStatic()
	{
	    // Dereferences the var to reach its ref, then commutes conj onto that ref; if the symbol
	    // is already present, the set stays the same.
	    return ((IFn)CommuteVar.getRawRoot()).invoke(((IFn)DerefVar.getRawRoot()).invoke(LoadedLibsVar), ConjVar.getRawRoot(), NornerioReplSymbol);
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
