/*
 * Holds the state of the rattr lookup thunk for a reverse attribute: readonly metadata and gclass,
 * the class value it was constructed with. A metadata change through withMeta yields a new thunk
 * that shares gclass and leaves the old one untouched.
 */
using clojure.lang;
using DeftypeBase.datascript.pull_parser;
using System;
using System.Runtime.CompilerServices;

namespace datascript.pull_parser
{
  [Serializable]
  public partial class PullReverseAttrNameRattrThunk : PullReverseAttrNameRattrThunkBase, IObj, ILookupThunk
  {
    public readonly IPersistentMap __meta;
    /// <summary>
    /// Class value set at construction and carried unchanged into copies from withMeta.
    /// </summary>
    public object gclass;
    protected internal static Var const__0;
    /// <summary>
    /// Vars for clojure.core identical? and class, looked up once when the type initializes rather
    /// than on each call.
    /// </summary>
    protected internal static Var const__1;

    static PullReverseAttrNameRattrThunk()
    {
      const__0 = RT.var("clojure.core", "identical?");
      const__1 = RT.var("clojure.core", "class");
    }

    public PullReverseAttrNameRattrThunk(IPersistentMap __meta, object gclass)
    {
      this.__meta = (IPersistentMap) __meta;
      this.gclass = gclass;
    }

    /// <summary>
    /// Delegates with null metadata, so a thunk built this way reports null from meta().
    /// </summary>
    public PullReverseAttrNameRattrThunk(object gclass)
      : this((IPersistentMap) null, gclass)
    {
    }

    public override IPersistentMap meta()
    {
      return this.__meta;
    }

    public override IObj withMeta(IPersistentMap __meta)
    {
      // Metadata is readonly, so the only way to change it is this copy, which keeps the same
      // gclass.
      return (IObj) new PullReverseAttrNameRattrThunk(__meta, this.gclass);
    }

    public virtual bool HasArity(int n)
    {
      // Declines every arity, so an arity check never treats the thunk as invokable.
      return false;
    }
  }
}
