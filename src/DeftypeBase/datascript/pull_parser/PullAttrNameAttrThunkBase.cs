/*
 * Abstract lookup-thunk base that also carries metadata. Both constructors ignore their arguments,
 * so subclasses must store metadata and implement get, meta and withMeta.
 */
using clojure.lang;

namespace DeftypeBase.datascript.pull_parser
{
  public abstract class PullAttrNameAttrThunkBase : IObj, ILookupThunk
  {
    public PullAttrNameAttrThunkBase() { }

    public PullAttrNameAttrThunkBase(IPersistentMap meta) { }

    public abstract object get(object target);

    public abstract IPersistentMap meta();

    public abstract IObj withMeta(IPersistentMap meta);
  }
}
