/*
 * Sets up the Clojure namespace nornerio.live-service on the CLR and its one function, chat-url,
 * which passes its argument as a string to QAWebComm.GetChatUrl and returns the result. Initialize
 * finds the NamespaceBodyAttribute on the class and hands its parallel arrays to
 * Compiler.InitializeNamespace. Each expression class does its work in a static constructor:
 * switching into the namespace, referring clojure.core, and adding the namespace to the set of
 * loaded libs inside a transaction. The metadata class attaches the arglists and source position
 * to the chat-url var.
 */
using System.Collections;
using clojure.lang;
using Components.QA;

/// <summary>
/// The four arrays line up by index: entry 3 pairs the name chat-url with ChatUrlFunction and its
/// metadata class, while entries 0 to 2 have no name and no metadata.
/// </summary>
[clojure.lang.Compiler.NamespaceBodyAttribute(
	names = new System.String[] { null, null, null, "chat-url" },
	types = new System.Type[] {
		typeof(LiveServiceNamespace.__expr6902),typeof(LiveServiceNamespace.__expr6909),typeof(LiveServiceNamespace.__expr6917),typeof(ChatUrlFunction)
	},
	metadataFlags = new Compiler.StaticMetadataFlags[] {
		default(Compiler.StaticMetadataFlags),default(Compiler.StaticMetadataFlags),default(Compiler.StaticMetadataFlags),default(Compiler.StaticMetadataFlags)
	},
	metadataTypes = new System.Type[] {
		null,null,null,typeof(LiveServiceNamespace.__meta_chat_url6924)
	}
)]
[System.ComponentModel.Description("{:clojure-namespace nornerio.live-service}")]
public class LiveServiceNamespace
{
	static LiveServiceNamespace()
	{
		// The finally block pops thread bindings even if the helper throws, so the thread is not
		// left with extra bindings.
		try {
			Compiler.PushNS();
// static constructor helper functions for constants
__static_ctor_helper_constants();
		} finally {
			Var.popThreadBindings();
		}
	}

	public static void Initialize()
	{
		object[] attributesUntyped = typeof(LiveServiceNamespace).GetCustomAttributes(false);
		// The index starts at Length and is decremented before use, so it visits Length-1 down to
		// 0 and stops at the first match; if no attribute matches, Initialize does nothing.
		int index = attributesUntyped.Length;
		Compiler.NamespaceBodyAttribute attribute = null;
		while (index > 0 && (object)attribute == null)
		{
			index--;
			attribute = attributesUntyped[index] as Compiler.NamespaceBodyAttribute;
		}
		if ((object)attribute != null)
			Compiler.InitializeNamespace("nornerio.live-service",attribute.names, attribute.types, attribute.metadataFlags, attribute.metadataTypes);
	}
	static void __static_ctor_helper_constants() // static constructor helper
	{
	}
	class __expr6902 // an expression
	{
		static __expr6902() 
		{
#line 1 "nornerio/live_service.clj"
((IFn)RT.var("clojure.core","in-ns").getRawRoot()).invoke((Symbol.intern(null,"nornerio.live-service")));
		}
	}
	class __expr6909 // an expression
	{
		static __expr6909() 
		{
#line 2 "nornerio/live_service.clj"
((IFn)(new ReferClojureCoreFunction())).invoke();
		}
	}
	class __expr6917 // an expression
	{
		static __expr6917() 
		{
#line 6 "nornerio/live_service.clj"
object o;
// The two symbols always differ, so the else branch always runs and registers this namespace as
// loaded.
if (Symbol.intern(null,"nornerio.live-service").Equals((Symbol.intern(null, "clojure.core"))))
	o = null;
else
	LockingTransaction.runInTransaction(((IFn)(new RegisterLoadedLibFunction())));
}
	}
	class __meta_chat_url6924 // an expression
	{
		static __meta_chat_url6924() 
		{
#line 5 "nornerio/live_service.clj"
RT.var("nornerio.live-service","chat-url").setMeta(((IPersistentMap)RT.mapUniqueKeys(RT.keyword(null,"arglists"),PersistentList.create((IList)new object[] { (Tuple.create((Symbol.intern(null,"enter-url"))))}),RT.keyword(null,"line"),5,RT.keyword(null,"column"),2,RT.keyword(null,"file"),"nornerio/live_service.clj")));
}
	}
}

[global::System.Serializable]
public class ReferClojureCoreFunction : AFunction
{
	protected internal static Var const__0;
	protected internal static AFn const__1;
	static ReferClojureCoreFunction() {
		const__0 = RT.var("clojure.core","refer");
		const__1 = Symbol.intern(null,"clojure.core");
	}
#line 2 "nornerio/live_service.clj"
	public static object invokeStatic()
	{
		// An empty binding frame is pushed so that the pop in the finally block has its own frame
		// to remove.
		Var.pushThreadBindings((Associative)PersistentArrayMap.EMPTY);
		try {
#line 2 "nornerio/live_service.clj"
			// Calls refer with the clojure.core symbol, making the core functions usable
			// unqualified in this namespace.
			return ((IFn)const__0.getRawRoot()).invoke(const__1);
		} finally {
			Var.popThreadBindings();
		}
	}

#line 2 "nornerio/live_service.clj"
	public ReferClojureCoreFunction()
	{
	}

#line 2 "nornerio/live_service.clj"
	public override object invoke()
	{
		return  ReferClojureCoreFunction.invokeStatic();
	}

	public override bool HasArity(int aritynumber)
	{
		if(aritynumber == 0) return true;
		return false;
	}
}

[global::System.Serializable]
public class RegisterLoadedLibFunction : AFunction
{
	protected internal static Var const__0;
	protected internal static Var const__1;
	protected internal static Var const__2;
	protected internal static Var const__3;
	protected internal static AFn const__4;
	static RegisterLoadedLibFunction() {
		const__0 = RT.var("clojure.core","commute");
		const__1 = RT.var("clojure.core","deref");
		const__2 = RT.var("clojure.core","*loaded-libs*");
		const__3 = RT.var("clojure.core","conj");
		const__4 = Symbol.intern(null,"nornerio.live-service");
	}
#line 6 "nornerio/live_service.clj"
	public static object invokeStatic()
	{
#line 6 "nornerio/live_service.clj"
		// Equivalent to (commute (deref #'*loaded-libs*) conj 'nornerio.live-service); commute
		// must run inside a transaction, which is why this is called through
		// LockingTransaction.runInTransaction.
		return ((IFn)const__0.getRawRoot()).invoke(((IFn)const__1.getRawRoot()).invoke(const__2),const__3.getRawRoot(),const__4);
	}

#line 6 "nornerio/live_service.clj"
	public RegisterLoadedLibFunction()
	{
	}

#line 6 "nornerio/live_service.clj"
	public override object invoke()
	{
		return  RegisterLoadedLibFunction.invokeStatic();
	}

	public override bool HasArity(int aritynumber)
	{
		if(aritynumber == 0) return true;
		return false;
	}
}

[global::System.Serializable]
public class ChatUrlFunction : AFunction
{
	static ChatUrlFunction()
	{
	}

	public ChatUrlFunction()
	{
	}

#line 5 "nornerio/live_service.clj"
	public static object invokeStatic(object enterUrl)
	{
		// A non-string argument throws InvalidCastException at the cast, while null passes through
		// as a null string.
		return QAWebComm.GetChatUrl((string) enterUrl);
	}


#line 5 "nornerio/live_service.clj"
	public override object invoke(object a0)
	{
		return  ChatUrlFunction.invokeStatic(a0);
	}

	public override bool HasArity(int aritynumber)
	{
		// Only the single-argument form is supported.
		if (aritynumber == 1) return true;
		return false;
	}
}
