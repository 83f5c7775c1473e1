/*
 * Defines an abstract base for a record-like relation that holds attrs and tuples, plus metadata,
 * an extension map and two cached hash values. It leaves the map, lookup, collection and
 * IDictionary operations abstract for a subclass to implement. The shorter constructors chain into
 * the six-argument one, passing null for metadata and the extension map and zero for both hashes.
 */
using clojure.lang;

namespace DeftypeBase.datascript.query
{
    public abstract partial class Relation20339 : IObj, IPersistentMap, Associative, ILookup, IPersistentCollection, System.Collections.IDictionary, IRecord, IHashEq, IKeywordLookup, Counted
    {
        public Relation20339() { }
        /// <summary>
        /// Copies each argument straight into its field without checks. Zero is the hash value the
        /// shorter overloads pass when nothing has been computed yet.
        /// </summary>
        public Relation20339(object attrs, object tuples, object __meta, object __extmap, int __hash, int __hasheq)
        {
            this.attrs = attrs;
            this.tuples = tuples;
            this.__meta = __meta;
            this.__extmap = __extmap;
            this.__hash = __hash;
            this.__hasheq = __hasheq;
        }
        /// <summary>
        /// Two-argument form: no metadata, no extension map, and both hashes zero.
        /// </summary>
        public Relation20339(object attrs, object tuples) : this(attrs, tuples, null, null, 0, 0) { }
        /// <summary>
        /// Keeps the caller's metadata and extension map but still starts both hashes at zero.
        /// </summary>
        public Relation20339(object attrs, object tuples, object __meta, object __extmap) : this(attrs, tuples, __meta, __extmap, 0, 0) { }
        /// <summary>
        /// None of the members from here down has a body, so a concrete subclass must supply every
        /// one of them.
        /// </summary>
        public abstract int hasheq();
        public abstract IObj withMeta(IPersistentMap meta);
        public abstract object valAt(object k);
        public abstract object valAt(object k, object _default);
        public abstract ILookupThunk getLookupThunk(Keyword k);
        public abstract IPersistentMap assoc(object k, object v);
        public abstract IPersistentMap assocEx(object k, object v);
        public abstract IPersistentMap without(object k);
        public abstract IPersistentMap cons(object e);
        public abstract int count();
        public abstract bool containsKey(object k);
        public abstract IMapEntry entryAt(object k);
        public abstract Associative __n77536572fc9374cb69fa8abc(object p0, object p1);
        public abstract int __n20a53669221d11b288f57f31();
        public abstract int __n77fa677c738996e0b44f6860();
        public abstract IPersistentCollection __n8d224d60d5796532031a7381(object e);
        public abstract IPersistentCollection empty();
        public abstract bool equiv(object o);
        public abstract object get_Item(object key);
        public abstract void set_Item(object key, object val);
        public abstract System.Collections.ICollection get_Keys();
        public abstract System.Collections.ICollection get_Values();
        public abstract bool Contains(object key);
        public abstract void Add(object key, object value);
        public abstract void Clear();
        public abstract bool get_IsReadOnly();
        public abstract bool get_IsFixedSize();
        public abstract System.Collections.IDictionaryEnumerator GetEnumerator();
        public abstract void Remove(object key);
    }
}
