/*
 * Map factory for PullLimitExpr. A map argument that already implements MapEquivalence goes
 * straight to PullLimitExpr.create; anything else is first poured into an empty array map through
 * clojure.core/into.
 */
using clojure.lang;
using datascript.pull_parser;
using System;

[Serializable]
public class PullLimitExprMapFactory : AFunction
{
  protected internal static Var const__0;
  protected internal static object const__1;
  protected internal static Var const__2;

  static PullLimitExprMapFactory()
  {
    const__0 = RT.var("clojure.core", "instance?");
    const__1 = RT.classForName("clojure.lang.MapEquivalence");
    const__2 = RT.var("clojure.core", "into");
  }

  public PullLimitExprMapFactory()
  {
  }

  public override object invoke(object map)
  {
    // For example, a sequence of two [k v] pairs becomes a two-entry persistent map before create.
    // A null argument fails the is-check, and into an empty map with nil yields the empty map.
    return PullLimitExpr.create((IPersistentMap) (!(map is MapEquivalence) ? ((IFn) const__2.getRawRoot()).invoke((object) PersistentArrayMap.EMPTY, map) : map));
  }

  public override bool HasArity(int n)
  {
    if (n != 1)
      return false;
    return true;
  }
}
