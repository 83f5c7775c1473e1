using clojure.lang;

namespace datascript.parser
{
    /// <summary>
    /// Lookup thunk for FindTuple's :elements: reads the field of a target of the captured class,
    /// otherwise returns itself so the call site faults in another thunk.
    /// </summary>
    public sealed class FindTupleElementsLookupThunk : ILookupThunk, IObj
    {
        readonly IPersistentMap __meta;
        readonly object gclass;

        public FindTupleElementsLookupThunk(IPersistentMap __meta, object gclass)
        {
            this.__meta = __meta;
            this.gclass = gclass;
        }

        public object get(object target)
        {
            return Util.classOf(target) == gclass ? ((FindTuple)target).elements : this;
        }

        public IPersistentMap meta() { return __meta; }

        public IObj withMeta(IPersistentMap meta) { return new FindTupleElementsLookupThunk(meta, gclass); }
    }
}
