/*
 * Loads the nornerio.internal.repl namespace. The NamespaceBody attribute holds parallel arrays of
 * nine entries each, pairing a var name, or null for a plain top-level form, with a body type and
 * a metadata type. Through this pairing init, accept and start-server are bound to
 * ApplyReplRequires, ReplLoop and StartServerFn. The expression types switch into the namespace,
 * set its doc, refer and require its dependencies, mark it as loaded, and define requires and
 * stop-server.
 */
using System;
using System.Collections;
using System.ComponentModel;

using clojure.lang;
using Tuple = clojure.lang.Tuple;

/// <summary>
/// nornerio.internal.repl - 黄金岛平台内部 REPL 实现<br />
/// nornerio/internal/repl.clj
/// </summary>
[global::clojure.lang.Compiler.NamespaceBody(
	names = new string[] { null, null, null, null, null, "init", "accept", "start-server", null },
	types = new Type[] { typeof(ReplNamespace.__expr6926), typeof(ReplNamespace.__expr6927), typeof(ReplNamespace.__expr6934), typeof(ReplNamespace.__expr11483), typeof(ReplNamespace.__expr11484), typeof(ApplyReplRequires), typeof(ReplLoop), typeof(StartServerFn), typeof(ReplNamespace.__expr11507) },
	metadataFlags = new global::clojure.lang.Compiler.StaticMetadataFlags[] { default(global::clojure.lang.Compiler.StaticMetadataFlags), default(global::clojure.lang.Compiler.StaticMetadataFlags), default(global::clojure.lang.Compiler.StaticMetadataFlags), default(global::clojure.lang.Compiler.StaticMetadataFlags), default(global::clojure.lang.Compiler.StaticMetadataFlags), default(global::clojure.lang.Compiler.StaticMetadataFlags), default(global::clojure.lang.Compiler.StaticMetadataFlags), default(global::clojure.lang.Compiler.StaticMetadataFlags), default(global::clojure.lang.Compiler.StaticMetadataFlags) },
	metadataTypes = new Type[] { null, null, null, null, null, typeof(ReplNamespace.__meta_init11492), typeof(ReplNamespace.__meta_accept11499), typeof(ReplNamespace.__meta_start_server11506), null })]
[Description("{:clojure-namespace nornerio.internal.repl}")]
public class ReplNamespace {
	
	// Scans the class's own attributes from last to first, passes the first NamespaceBodyAttribute
	// it finds to Compiler.InitializeNamespace, and returns; if there is no such attribute, it
	// does nothing.
	public static void Initialize() {
		object[] attributes = typeof(ReplNamespace).GetCustomAttributes(false);
		for (int i = attributes.Length - 1; i >= 0; i--) {
			global::clojure.lang.Compiler.NamespaceBodyAttribute info = attributes[i] as global::clojure.lang.Compiler.NamespaceBodyAttribute;
			if (info != null) {
				global::clojure.lang.Compiler.InitializeNamespace("nornerio.internal.repl", info.names, info.types, info.metadataFlags, info.metadataTypes);
				return;
			}
		}
	}
	
	// PushNS pushes a thread binding, and the finally pops it, so the frame is removed even when
	// constant setup throws.
	static ReplNamespace() {
		try {
			Compiler.PushNS();
		__static_ctor_helper_constants();
		} finally {
			Var.popThreadBindings();
		}
	}
	
	
	
	#region Constants
	
		private static void __static_ctor_helper_constants() {
		}
	#endregion
	
	#region Vars
	
	// Switches the current namespace to nornerio.internal.repl through in-ns, creating it if
	// needed; the symbol passed in carries the doc metadata.
	private class __expr6926 {
		static __expr6926() {
			((IFn)(RT.var("clojure.core","in-ns").getRawRoot())).invoke(((IObj)(Symbol.intern(null,"nornerio.internal.repl")).withMeta(((IPersistentMap)(RT.map(RT.keyword(null,"doc"),"黄金岛平台内部 REPL 实现，本单元自定义 REPL 行为")))))    );
		}
	}
	
	// Looks up the namespace that __expr6926 created and replaces its metadata with the doc map,
	// so this class depends on that one running first.
	private class __expr6927 {
		static __expr6927() {
			((AReference)(Namespace.find(((Symbol)(((IObj)(Symbol.intern(null,"nornerio.internal.repl")).withMeta(((IPersistentMap)(RT.map(RT.keyword(null,"doc"),"黄金岛平台内部 REPL 实现，本单元自定义 REPL 行为"))))))))))    .resetMeta(((IPersistentMap)(RT.mapUniqueKeys(RT.keyword(null,"doc"),"黄金岛平台内部 REPL 实现，本单元自定义 REPL 行为"))));
		}
	}
	
	// Runs InitReplAction once, so the namespace refers clojure.core and has clojure.core.server
	// (as s) and arcadia.core loaded.
	private class __expr6934 {
		static __expr6934() {
			((IFn)(new InitReplAction()    ))    .invoke();
		}
	}
	
	private class __expr11483 {
		static __expr11483() {
			object __value = null;
			// Compares the namespace name with clojure.core; because the names differ, the else
			// branch runs and the namespace is recorded in *loaded-libs*.
			if ((((Symbol)(((IObj)(Symbol.intern(null,"nornerio.internal.repl")).withMeta(((IPersistentMap)(RT.map(RT.keyword(null,"doc"),"黄金岛平台内部 REPL 实现，本单元自定义 REPL 行为")))))))).Equals(Symbol.intern(null,"clojure.core"))) {
				__value = null;
			} else {
				// MarkReplLoaded uses commute, which needs the transaction that runInTransaction
				// supplies.
				LockingTransaction.runInTransaction(((IFn)(new MarkReplLoaded()    )));
				__value = null;
			}
		}
	}
	
	private class __expr11484 {
		static __expr11484() {
			Var __var = RT.var("nornerio.internal.repl","requires");
			__var.setLazyMetaContainerType(typeof(__meta_requires11485));
			// Defines requires as a vector with one lib spec, [arcadia.core :refer :all], which
			// ApplyReplRequires spreads into require; the var's metadata comes lazily from
			// __meta_requires11485.
			__var.bindRoot(((Tuple.create(((Tuple.create(Symbol.intern(null,"arcadia.core"),RT.keyword(null,"refer"),RT.keyword(null,"all")))))))        );
		}
	}
	
	#endregion
	
	
	#region VarMetas
		
		private class __meta_requires11485 {
		static __meta_requires11485() {
			// Sets the doc string and source position for requires, for the var that __expr11484
			// pointed here through setLazyMetaContainerType.
			RT.var("nornerio.internal.repl","requires").setMeta(((IPersistentMap)(RT.mapUniqueKeys(RT.keyword(null,"doc"),"A sequence of lib specs that are applied to `require`\n" +
" when a new command-line REPL is started.",RT.keyword(null,"line"),6,RT.keyword(null,"column"),2,RT.keyword(null,"file"),"nornerio/internal/repl.clj"))))    ;
		}
	}
	
	private class __meta_init11492 {
		static __meta_init11492() {
			// The arglists entry holds a single empty argument vector, which matches
			// ApplyReplRequires accepting only arity 0.
			RT.var("nornerio.internal.repl","init").setMeta(((IPersistentMap)(RT.mapUniqueKeys(RT.keyword(null,"arglists"),((PersistentList.create(((IList)(new object[] {Tuple.create()}))))),RT.keyword(null,"doc"),"Initialize repl in user namespace and make standard repl requires.",RT.keyword(null,"line"),12,RT.keyword(null,"column"),2,RT.keyword(null,"file"),"nornerio/internal/repl.clj"))))    ;
		}
	}
	
	private class __meta_accept11499 {
		static __meta_accept11499() {
			// The accept var gets an empty argument vector and no doc string, which matches
			// ReplLoop's arity 0.
			RT.var("nornerio.internal.repl","accept").setMeta(((IPersistentMap)(RT.mapUniqueKeys(RT.keyword(null,"arglists"),((PersistentList.create(((IList)(new object[] {Tuple.create()}))))),RT.keyword(null,"line"),18,RT.keyword(null,"column"),2,RT.keyword(null,"file"),"nornerio/internal/repl.clj"))))    ;
		}
	}
	
	private class __meta_start_server11506 {
		static __meta_start_server11506() {
			// The argument vector [name port] matches StartServerFn's arity 2 and its parameter
			// order.
			RT.var("nornerio.internal.repl","start-server").setMeta(((IPersistentMap)(RT.mapUniqueKeys(RT.keyword(null,"arglists"),((PersistentList.create(((IList)(new object[] {Tuple.create(Symbol.intern(null,"name"),Symbol.intern(null,"port"))}))))),RT.keyword(null,"line"),24,RT.keyword(null,"column"),2,RT.keyword(null,"file"),"nornerio/internal/repl.clj"))))    ;
		}
	}
	
	private class __expr11507 {
		static __expr11507() {
			Var __var = RT.var("nornerio.internal.repl","stop-server");
			__var.setLazyMetaContainerType(typeof(__meta_stop_server11508));
			// stop-server takes the value that clojure.core.server/stop-server has when this runs,
			// so a later redefinition of that root is not reflected here.
			__var.bindRoot(((RT.var("clojure.core.server", "stop-server").getRawRoot()))        );
		}
	}
	
	private class __meta_stop_server11508 {
		static __meta_stop_server11508() {
			RT.var("nornerio.internal.repl","stop-server").setMeta(((IPersistentMap)(RT.mapUniqueKeys(RT.keyword(null,"line"),31,RT.keyword(null,"column"),2,RT.keyword(null,"file"),"nornerio/internal/repl.clj"))))    ;
		}
	}
	#endregion
}
