using clojure.lang;
using datascript.pull_parser;
using System;

/// <summary>
/// datascript.pull-parser/map->PullAttrName: builds a PullAttrName from a map, pouring any other
/// kind of map into an array map first.
/// </summary>
[Serializable]
public class PullAttrNameMapFactory : AFunction
{
  protected internal static Var const__0 = RT.var("clojure.core", "into");

  public override object invoke(object map)
  {
    return PullAttrName.create((IPersistentMap) (!(map is MapEquivalence) ? ((IFn) const__0.getRawRoot()).invoke((object) PersistentArrayMap.EMPTY, map) : map));
  }

  public override bool HasArity(int n)
  {
    return n == 1;
  }
}
