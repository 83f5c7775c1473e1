/*
 * Holds the state of the reverse-attribute lookup thunk: a readonly metadata map and gclass, the
 * class value given when it was built. withMeta returns a new instance with the same gclass, so
 * existing thunks keep their metadata unchanged.
 */
using clojure.lang;
using DeftypeBase.datascript.pull_parser;
using System;
using System.Runtime.CompilerServices;

namespace datascript.pull_parser
{
  [Serializable]
  public partial class PullReverseAttrNameAttrThunk : PullReverseAttrNameAttrThunkBase, IObj, ILookupThunk
  {
    public readonly IPersistentMap __meta;
    /// <summary>
    /// Class value fixed at construction; withMeta passes it on unchanged.
    /// </summary>
    public object gclass;
    protected internal static Var const__0;
    /// <summary>
    /// const__0 (identical?) and const__1 (class) are resolved from clojure.core in the static
    /// constructor and shared across instances.
    /// </summary>
    protected internal static Var const__1;

    static PullReverseAttrNameAttrThunk()
    {
      const__0 = RT.var("clojure.core", "identical?");
      const__1 = RT.var("clojure.core", "class");
    }

    public PullReverseAttrNameAttrThunk(IPersistentMap __meta, object gclass)
    {
      this.__meta = (IPersistentMap) __meta;
      this.gclass = gclass;
    }

    /// <summary>
    /// Chains to the two-argument constructor with null metadata, so meta() returns null until
    /// withMeta is used.
    /// </summary>
    public PullReverseAttrNameAttrThunk(object gclass)
      : this((IPersistentMap) null, gclass)
    {
    }

    public override IPersistentMap meta()
    {
      return this.__meta;
    }

    public override IObj withMeta(IPersistentMap __meta)
    {
      // Builds a new thunk with the given metadata and this gclass, leaving the original as it
      // was.
      return (IObj) new PullReverseAttrNameAttrThunk(__meta, this.gclass);
    }

    public virtual bool HasArity(int n)
    {
      // Returns false for any count, so the thunk is never reported as callable with any number of
      // arguments.
      return false;
    }
  }
}
