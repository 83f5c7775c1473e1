/*
 * Sets up ->PullReverseAttrName and map->PullReverseAttrName in datascript.pull-parser and returns
 * the PullReverseAttrName class. invokeStatic installs a declared-only metadata holder on each
 * var, imports the record class, then installs documented holders and binds the roots to
 * PullReverseAttrNameFactory and PullReverseAttrNameMapFactory. Each holder's static constructor
 * reads the fields set here, so this type's static constructor must run first.
 */
using System;
using clojure.lang;
using Tuple = clojure.lang.Tuple;

[Serializable]
public class PullReverseAttrNameInit : AFunction
{
	/// <summary>
	/// Var for the positional factory; const__7 is the var for the map factory.
	/// </summary>
	protected internal static Var const__0;
	protected internal static Keyword const__1;
	protected internal static Keyword const__2;
	protected internal static object const__3;
	protected internal static Keyword const__4;
	protected internal static object const__5;
	protected internal static Keyword const__6;
	protected internal static Var const__7;
	protected internal static object const__8;
	protected internal static object const__9;
	protected internal static Keyword const__10;
	/// <summary>
	/// Arglists for the positional factory: one tuple of the symbols attr and rattr, documenting a
	/// two-argument signature.
	/// </summary>
	protected internal static object const__11;
	protected internal static Keyword const__12;
	protected internal static object const__13;
	protected internal static object const__14;
	/// <summary>
	/// Arglists for the map factory: one tuple with a single auto-named map parameter.
	/// </summary>
	protected internal static object const__15;
	protected internal static object const__16;
	protected internal static object const__17;
	/// <summary>
	/// The record class, which is the value of invokeStatic.
	/// </summary>
	protected internal static object const__18;

	/// <summary>
	/// RT.var interns both vars here, so they exist in the namespace before any root binding.
	/// </summary>
	static PullReverseAttrNameInit()
	{
		const__0 = RT.var("datascript.pull-parser","->PullReverseAttrName");
		const__1 = RT.keyword(null, "declared");
		const__2 = RT.keyword(null, "line");
		const__3 = (object) 14;
		const__4 = RT.keyword(null, "column");
		const__5 = (object) 2;
		const__6 = RT.keyword(null, "file");
		const__7 = RT.var("datascript.pull-parser","map->PullReverseAttrName");
		const__8 = (object) 14;
		const__9 = (object) 2;
		const__10 = RT.keyword(null, "arglists");
		const__11 = (object) PersistentList.create((System.Collections.IList) new object[1]
		{
			(object) Tuple.create(Symbol.intern(null, "attr"), Symbol.intern(null, "rattr"))
		});
		const__12 = RT.keyword(null, "doc");
		const__13 = (object) 14;
		const__14 = (object) 2;
		const__15 = (object) PersistentList.create((System.Collections.IList) new object[1]
		{
			(object) Tuple.create(Symbol.intern(null, "m__28484__auto__"))
		});
		const__16 = (object) 14;
		const__17 = (object) 2;
		const__18 = (object) RT.classForName("datascript.pull_parser.PullReverseAttrName");
	}

	public PullReverseAttrNameInit()
	{
	}

	public static object invokeStatic()
	{
		// The declared-only holders are attached before the import, so the vars already carry
		// :declared true with file, line and column.
		const__0.setLazyMetaContainerType(typeof(T__meta___GT_PullReverseAttrName16524));
		const__7.setLazyMetaContainerType(typeof(T__meta_map__GT_PullReverseAttrName16525));
		// Makes the short name PullReverseAttrName resolvable in the current namespace.
		Compiler.CurrentNamespace.importClass(RT.classForName("datascript.pull_parser.PullReverseAttrName"));
		Var positionalFactory = const__0;
		// The documented holder's map has no :declared key, so the var's metadata no longer marks
		// it as declared-only.
		positionalFactory.setLazyMetaContainerType(typeof(T__meta___GT_PullReverseAttrName16526));
		// The positional var's root becomes a function object that accepts only two arguments.
		positionalFactory.bindRoot((object) new PullReverseAttrNameFactory());
		Var mapFactory = const__7;
		mapFactory.setLazyMetaContainerType(typeof(T__meta_map__GT_PullReverseAttrName16527));
		// The map var's root becomes a one-argument function that normalizes its input before
		// building the record.
		mapFactory.bindRoot((object) new PullReverseAttrNameMapFactory());
		return const__18;
	}

	public override object invoke()
	{
		return invokeStatic();
	}

	/// <summary>
	/// Only the zero-argument call is valid.
	/// </summary>
	public override bool HasArity(int n)
	{
		if (n != 0)
			return false;
		return true;
	}

	class T__meta___GT_PullReverseAttrName16524
	{
		static T__meta___GT_PullReverseAttrName16524()
		{
			const__0.setMeta((IPersistentMap) RT.mapUniqueKeys(new object[8]
			{
				const__1,
				(object) true,
				const__2,
				const__3,
				const__4,
				const__5,
				const__6,
				(object) "datascript/pull_parser.cljc"
			}));
		}
	}

	/// <summary>
	/// Writes the same declared-only shape to const__7, reading const__8 and const__9 for line and
	/// column.
	/// </summary>
	class T__meta_map__GT_PullReverseAttrName16525
	{
		static T__meta_map__GT_PullReverseAttrName16525()
		{
			const__7.setMeta((IPersistentMap) RT.mapUniqueKeys(new object[8]
			{
				const__1,
				(object) true,
				const__2,
				const__8,
				const__4,
				const__9,
				const__6,
				(object) "datascript/pull_parser.cljc"
			}));
		}
	}

	/// <summary>
	/// Writes five pairs to const__0: the two-symbol arglists, the positional factory doc string,
	/// and file position.
	/// </summary>
	class T__meta___GT_PullReverseAttrName16526
	{
		static T__meta___GT_PullReverseAttrName16526()
		{
			const__0.setMeta((IPersistentMap) RT.mapUniqueKeys(new object[10]
			{
				const__10,
				const__11,
				const__12,
				(object) "Positional factory function for class datascript.pull_parser.PullReverseAttrName.",
				const__2,
				const__13,
				const__4,
				const__14,
				const__6,
				(object) "datascript/pull_parser.cljc"
			}));
		}
	}

	/// <summary>
	/// Writes the map factory's documented metadata to const__7. Its arglists name one map
	/// parameter.
	/// </summary>
	class T__meta_map__GT_PullReverseAttrName16527
	{
		static T__meta_map__GT_PullReverseAttrName16527()
		{
			const__7.setMeta((IPersistentMap) RT.mapUniqueKeys(new object[10]
			{
				const__10,
				const__15,
				const__12,
				(object) "Factory function for class datascript.pull_parser.PullReverseAttrName, taking a map of keywords to field values.",
				const__2,
				const__16,
				const__4,
				const__17,
				const__6,
				(object) "datascript/pull_parser.cljc"
			}));
		}
	}
}
