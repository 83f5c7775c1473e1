/*
 * Holds the state of a lookup thunk that carries metadata: a readonly metadata map and gclass, the
 * class value it was built with. withMeta builds a new instance that copies gclass, so a metadata
 * change never mutates an existing thunk.
 */
using clojure.lang;
using DeftypeBase.datascript.pull_parser;
using System;
using System.Runtime.CompilerServices;

namespace datascript.pull_parser
{
  [Serializable]
  public partial class PullAttrNameAttrThunk : PullAttrNameAttrThunkBase, IObj, ILookupThunk
  {
    public readonly IPersistentMap __meta;
    /// <summary>
    /// The class value supplied at construction. It is copied into every instance made by withMeta.
    /// </summary>
    public object gclass;
    protected internal static Var const__0;
    /// <summary>
    /// Vars for clojure.core identical? and class, resolved once when the type is initialized and
    /// shared by all instances.
    /// </summary>
    protected internal static Var const__1;

    static PullAttrNameAttrThunk()
    {
      const__0 = RT.var("clojure.core", "identical?");
      const__1 = RT.var("clojure.core", "class");
    }

    public PullAttrNameAttrThunk(IPersistentMap __meta, object gclass)
    {
      this.__meta = (IPersistentMap) __meta;
      this.gclass = gclass;
    }

    /// <summary>
    /// Starts with null metadata, so meta() returns null until withMeta supplies a map.
    /// </summary>
    public PullAttrNameAttrThunk(object gclass)
      : this((IPersistentMap) null, gclass)
    {
    }

    public override IPersistentMap meta()
    {
      return this.__meta;
    }

    /// <summary>
    /// Returns a new thunk with the given metadata and the same gclass. The receiver is unchanged,
    /// since __meta is readonly.
    /// </summary>
    public override IObj withMeta(IPersistentMap __meta)
    {
      return (IObj) new PullAttrNameAttrThunk(__meta, this.gclass);
    }

    /// <summary>
    /// Reports false for every n, so an arity check never treats this thunk as callable.
    /// </summary>
    public virtual bool HasArity(int n)
    {
      return false;
    }
  }
}
