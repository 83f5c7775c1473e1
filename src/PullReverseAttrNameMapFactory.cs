/*
 * Map factory for PullReverseAttrName. It hands PullReverseAttrName.create a map that implements
 * MapEquivalence, converting other inputs with clojure.core/into first.
 */
using clojure.lang;
using datascript.pull_parser;
using System;

[Serializable]
public class PullReverseAttrNameMapFactory : AFunction
{
  protected internal static Var const__0;
  protected internal static object const__1;
  protected internal static Var const__2;

  static PullReverseAttrNameMapFactory()
  {
    PullReverseAttrNameMapFactory.const__0 = RT.var("clojure.core", "instance?");
    PullReverseAttrNameMapFactory.const__1 = RT.classForName("clojure.lang.MapEquivalence");
    PullReverseAttrNameMapFactory.const__2 = RT.var("clojure.core", "into");
  }

  public PullReverseAttrNameMapFactory()
  {
  }

  public override object invoke(object map)
  {
    // Inputs already implementing MapEquivalence pass through unchanged. Anything else, such as a
    // sequence of [k v] pairs, is poured into PersistentArrayMap.EMPTY through the root of into. A
    // null input becomes the empty map, so create then sees no entries.
    return PullReverseAttrName.create((IPersistentMap) (!(map is MapEquivalence) ? ((IFn) PullReverseAttrNameMapFactory.const__2.getRawRoot()).invoke((object) PersistentArrayMap.EMPTY, map) : map));
  }

  public override bool HasArity(int n)
  {
    // Only one argument, the map, is accepted.
    if (n != 1)
      return false;
    return true;
  }
}
