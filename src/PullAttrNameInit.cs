/*
 * Sets up the two factory vars for the PullAttrName record in the datascript.pull-parser namespace
 * and returns the record's class. invokeStatic gives each var a nested holder type whose static
 * constructor writes that var's metadata. It then imports the class into the current namespace,
 * swaps in a second pair of holders carrying arglists and doc strings, and binds each var's root
 * to a factory instance. The static fields hold the vars, keywords and literal values the holders
 * read, so this class's static constructor must have run before any holder.
 */
using clojure.lang;
using DeftypeBase.datascript.pull_parser;
using System;
using System.Runtime.CompilerServices;
using Tuple = clojure.lang.Tuple;

[Serializable]
public class PullAttrNameInit : AFunction
{
  /// <summary>
  /// Var for -&gt;PullAttrName, the positional factory. All four holder types write metadata into
  /// this var or into const__7.
  /// </summary>
  protected internal static Var const__0;
  protected internal static Keyword const__1;
  protected internal static Keyword const__2;
  /// <summary>
  /// const__3 and const__5 are the values stored under :line and :column in the first metadata map
  /// for const__0.
  /// </summary>
  protected internal static object const__3;
  protected internal static Keyword const__4;
  protected internal static object const__5;
  protected internal static Keyword const__6;
  /// <summary>
  /// Var for map-&gt;PullAttrName, the factory that takes a map.
  /// </summary>
  protected internal static Var const__7;
  protected internal static object const__8;
  protected internal static object const__9;
  protected internal static Keyword const__10;
  /// <summary>
  /// Arglists for the positional factory: a list with one tuple holding the symbol attr, so the
  /// documented signature takes one argument.
  /// </summary>
  protected internal static object const__11;
  protected internal static Keyword const__12;
  protected internal static object const__13;
  /// <summary>
  /// const__15 is the arglists for the map factory: one tuple with a single auto-named parameter
  /// symbol.
  /// </summary>
  protected internal static object const__14;
  protected internal static object const__15;
  protected internal static object const__16;
  protected internal static object const__17;
  /// <summary>
  /// The PullAttrName class object, which is the value invokeStatic returns.
  /// </summary>
  protected internal static object const__18;

  /// <summary>
  /// RT.var interns each var, so both vars exist in datascript.pull-parser once this runs, even
  /// before bindRoot gives them a value.
  /// </summary>
  static PullAttrNameInit()
  {
    const__0 = RT.var("datascript.pull-parser", "->PullAttrName");
    const__1 = RT.keyword(null, "declared");
    const__2 = RT.keyword(null, "line");
    const__3 = (object) 9;
    const__4 = RT.keyword(null, "column");
    const__5 = (object) 2;
    const__6 = RT.keyword(null, "file");
    const__7 = RT.var("datascript.pull-parser", "map->PullAttrName");
    const__8 = (object) 9;
    const__9 = (object) 2;
    const__10 = RT.keyword(null, "arglists");
    const__11 = (object) PersistentList.create((System.Collections.IList) new object[1]
    {
      (object) Tuple.create(Symbol.intern(null, "attr"))
    });
    const__12 = RT.keyword(null, "doc");
    const__13 = (object) 9;
    const__14 = (object) 2;
    const__15 = (object) PersistentList.create((System.Collections.IList) new object[1]
    {
      (object) Tuple.create(Symbol.intern(null, "m__28484__auto__"))
    });
    const__16 = (object) 9;
    const__17 = (object) 2;
    // Looked up by name when this type is initialized, so datascript.pull_parser.PullAttrName must
    // be loadable at that point.
    const__18 = (object) RT.classForName("datascript.pull_parser.PullAttrName");
  }

  public PullAttrNameInit()
  {
  }

  /// <summary>
  /// Same sequence as for the reverse attribute: first the lazy metadata holders, then the class
  /// import, then the documented holders and root bindings. Here the vars are bound to PullAttrNameFactory and PullAttrNameMapFactory.
  /// </summary>
  public static object invokeStatic()
  {
    const__0.setLazyMetaContainerType(typeof (T__meta___GT_PullAttrName16466));
    const__7.setLazyMetaContainerType(typeof (T__meta_map__GT_PullAttrName16467));
    // Importing the class lets code in the current namespace refer to the record by its short
    // name.
    Compiler.CurrentNamespace.importClass(RT.classForName("datascript.pull_parser.PullAttrName"));
    Var positionalFactory = const__0;
    // This holder's metadata has :arglists and :doc but no :declared key, so once it has run the
    // var's metadata replaces the declared-only map.
    positionalFactory.setLazyMetaContainerType(typeof (T__meta___GT_PullAttrName16468));
    // Binds the positional factory var to PullAttrNameFactory, as shown.
    positionalFactory.bindRoot((object) new PullAttrNameFactory());
    Var mapFactory = const__7;
    mapFactory.setLazyMetaContainerType(typeof (T__meta_map__GT_PullAttrName16469));
    // Binds the map factory var to PullAttrNameMapFactory, as shown.
    mapFactory.bindRoot((object) new PullAttrNameMapFactory());
    // Returning the class object makes the record type the result of calling this function.
    return const__18;
  }

  /// <summary>
  /// The instance entry point delegates, so the setup can also run through the static method
  /// without an instance.
  /// </summary>
  public override object invoke()
  {
    return invokeStatic();
  }

  /// <summary>
  /// Only arity 0 is accepted, matching the single invoke() overload.
  /// </summary>
  public override bool HasArity(int n)
  {
    if (n != 0)
      return false;
    return true;
  }

  /// <summary>
  /// Its static constructor writes the 8-element map for const__0. RT.mapUniqueKeys reads
  /// alternating keys and values and relies on the four keys being distinct.
  /// </summary>
  class T__meta___GT_PullAttrName16466
  {
    static T__meta___GT_PullAttrName16466()
    {
      PullAttrNameInit.const__0.setMeta((IPersistentMap) RT.mapUniqueKeys(new object[8]
      {
        (object) PullAttrNameInit.const__1,
        (object) true,
        (object) PullAttrNameInit.const__2,
        PullAttrNameInit.const__3,
        (object) PullAttrNameInit.const__4,
        PullAttrNameInit.const__5,
        (object) PullAttrNameInit.const__6,
        (object) "datascript/pull_parser.cljc"
      }));
    }
  }

  /// <summary>
  /// Same declared-only map shape as the holder above, but written to const__7 with its own line
  /// and column fields (const__8 and const__9).
  /// </summary>
  class T__meta_map__GT_PullAttrName16467
  {
    static T__meta_map__GT_PullAttrName16467()
    {
      PullAttrNameInit.const__7.setMeta((IPersistentMap) RT.mapUniqueKeys(new object[8]
      {
        (object) PullAttrNameInit.const__1,
        (object) true,
        (object) PullAttrNameInit.const__2,
        PullAttrNameInit.const__8,
        (object) PullAttrNameInit.const__4,
        PullAttrNameInit.const__9,
        (object) PullAttrNameInit.const__6,
        (object) "datascript/pull_parser.cljc"
      }));
    }
  }

  /// <summary>
  /// Writes a 10-element map, five key/value pairs, to const__0: :arglists, :doc, :line, :column
  /// and :file.
  /// </summary>
  class T__meta___GT_PullAttrName16468
  {
    static T__meta___GT_PullAttrName16468()
    {
      PullAttrNameInit.const__0.setMeta((IPersistentMap) RT.mapUniqueKeys(new object[10]
      {
        PullAttrNameInit.const__10,
        PullAttrNameInit.const__11,
        (object) PullAttrNameInit.const__12,
        (object) "Positional factory function for class datascript.pull_parser.PullAttrName.",
        (object) PullAttrNameInit.const__2,
        PullAttrNameInit.const__13,
        (object) PullAttrNameInit.const__4,
        PullAttrNameInit.const__14,
        (object) PullAttrNameInit.const__6,
        (object) "datascript/pull_parser.cljc"
      }));
    }
  }

  /// <summary>
  /// Writes the documented metadata for the map factory. Its arglists come from const__15, the
  /// single map parameter.
  /// </summary>
  class T__meta_map__GT_PullAttrName16469
  {
    static T__meta_map__GT_PullAttrName16469()
    {
      PullAttrNameInit.const__7.setMeta((IPersistentMap) RT.mapUniqueKeys(new object[10]
      {
        PullAttrNameInit.const__10,
        (object) PullAttrNameInit.const__15,
        (object) PullAttrNameInit.const__12,
        (object) "Factory function for class datascript.pull_parser.PullAttrName, taking a map of keywords to field values.",
        (object) PullAttrNameInit.const__2,
        PullAttrNameInit.const__16,
        (object) PullAttrNameInit.const__4,
        PullAttrNameInit.const__17,
        (object) PullAttrNameInit.const__6,
        (object) "datascript/pull_parser.cljc"
      }));
    }
  }
}
