/*
 * RulesVar is an immutable map-like record with no declared fields, so every entry lives in
 * __extmap. Each map operation either reads __extmap or builds a new RulesVar around an updated
 * copy of it, carrying __meta along. During traversal it adds nothing to collected results, and a
 * postwalk rebuilds it without calling the walk function. The IDictionary members give read-only
 * access, and every mutator throws.
 */
namespace datascript.parser
{
    [System.Serializable]
    public class RulesVar : DeftypeBase.datascript.parser.RulesVar18123, clojure.lang.IObj, clojure.lang.IPersistentMap, clojure.lang.Associative, ITraversable, clojure.lang.ILookup, clojure.lang.IPersistentCollection, clojure.lang.IRecord, clojure.lang.IHashEq, clojure.lang.IKeywordLookup, clojure.lang.Counted
    {

        /// <summary>
        /// An empty basis means no key counts as a field, so valAt, count, seq and without only
        /// ever look at __extmap.
        /// </summary>
        public static clojure.lang.IPersistentVector getBasis()
        {
            return clojure.lang.Tuple.create();
        }

        /// <summary>
        /// Resolves the clojure.core vars once per type. Most methods call getRawRoot on them at
        /// call time, so they see the var's current root.
        /// </summary>
        static RulesVar()
        {
            const__0 = clojure.lang.RT.var("clojure.core", "set");
            const__1 = clojure.lang.RT.var("clojure.core", "vals");
            const__2 = clojure.lang.RT.var("clojure.core", "keys");
            const__3 = clojure.lang.RT.var("clojure.core", "+");
            const__4 = 0;
            const__5 = clojure.lang.RT.var("clojure.core", "count");
            const__6 = clojure.lang.RT.var("clojure.core", "imap-cons");
            const__7 = 0;
            const__8 = clojure.lang.RT.var("clojure.core", "identical?");
            const__9 = clojure.lang.RT.var("clojure.core", "assoc");
            const__10 = clojure.lang.RT.var("clojure.core", "contains?");
            const__11 = clojure.lang.RT.var("clojure.core", "dissoc");
            const__12 = clojure.lang.RT.var("clojure.core", "with-meta");
            const__13 = clojure.lang.RT.var("clojure.core", "into");
            const__14 = clojure.lang.RT.var("clojure.core", "not-empty");
            const__15 = clojure.lang.RT.var("clojure.core", "seq");
            const__16 = clojure.lang.RT.var("clojure.core", "concat");
            const__17 = clojure.lang.RT.var("clojure.core", "not");
            const__18 = clojure.lang.RT.var("clojure.core", "boolean");
            const__19 = clojure.lang.RT.var("clojure.core", "class");
            const__20 = clojure.lang.RT.var("clojure.core", "=");
            const__21 = clojure.lang.RT.var("clojure.core", "str");
            const__22 = 0;
            const__23 = clojure.lang.RT.var("clojure.core", "get");
            const__24 = clojure.lang.RT.var("clojure.core", "zero?");
            const__25 = clojure.lang.RT.var("clojure.core", "int");
            const__26 = clojure.lang.RT.var("clojure.core", "bit-xor");
            const__27 = -1312357072;
            const__28 = clojure.lang.RT.var("clojure.core", "meta");
        }

        public RulesVar(object meta, object extmap, int hash, int hasheq)
            : base(meta, extmap, hash, hasheq)
        {

        }

        public RulesVar()
            : this(null, null, 0, 0)
        {
        }

        public RulesVar(object meta, object extmap)
            : this(meta, extmap, 0, 0)
        {
        }

        /// <summary>
        /// seqOrElse yields null for an empty map, so an empty input leaves __extmap null rather
        /// than holding an empty map.
        /// </summary>
        public static RulesVar create(clojure.lang.IPersistentMap map)
        {
            return new RulesVar(null, clojure.lang.RT.seqOrElse(map), 0, 0);
        }

        /// <summary>
        /// Returns acc unchanged, so this node adds no variables to the collection.
        /// </summary>
        public override object _collect_vars(object acc)
        {
            return acc;
        }

        /// <summary>
        /// pred is never consulted, and acc comes back as given.
        /// </summary>
        public override object _collect(object pred, object acc)
        {
            return acc;
        }

        /// <summary>
        /// fn is not applied. The result is a fresh RulesVar with no extra entries, so anything in
        /// __extmap is dropped. Only metadata that is neither nil nor false is reattached through
        /// with-meta.
        /// </summary>
        public override object _postwalk(object fn)
        {
            object result = new RulesVar();
            object metadata = ((clojure.lang.IFn)const__28.getRawRoot()).invoke(this);
            object walked;
            if (metadata != null && (!(metadata is bool) || (bool)metadata))
            {
                walked = ((clojure.lang.IFn)const__12.getRawRoot()).invoke(result, metadata);
            }
            else
            {
                walked = result;
            }
            return walked;
        }

        /// <summary>
        /// Compares entry by entry as a map, so the result depends on contents rather than on the
        /// concrete record type.
        /// </summary>
        public override bool Equals(object other)
        {
            return clojure.lang.APersistentMap.mapEquals(this, other);
        }

        public override clojure.lang.IPersistentMap meta()
        {
            return (clojure.lang.IPersistentMap)__meta;
        }

        /// <summary>
        /// Only the metadata changes. Extra entries and both cached hash values are passed on
        /// unchanged.
        /// </summary>
        public override clojure.lang.IObj withMeta(clojure.lang.IPersistentMap meta)
        {
            return new RulesVar(meta, __extmap, __hash, __hasheq);
        }

        public override object valAt(object key)
        {
            return (object)valAt(key, null);
        }

        /// <summary>
        /// Every key, keyword or not, is looked up in __extmap, since there are no fields to check
        /// first.
        /// </summary>
        public override object valAt(object key, object notFound)
        {
            return clojure.lang.RT.get(__extmap, key, notFound);
        }

        /// <summary>
        /// Returning null offers no specialised keyword lookup for any key.
        /// </summary>
        public override clojure.lang.ILookupThunk getLookupThunk(clojure.lang.Keyword key)
        {
            return (clojure.lang.ILookupThunk)null;
        }

        /// <summary>
        /// Adds 0 declared fields to the size of __extmap. For example, two extra entries give 2,
        /// and a null __extmap gives 0.
        /// </summary>
        public override int count()
        {
            return clojure.lang.RT.intCast(clojure.lang.Numbers.add(0L, (long)clojure.lang.RT.count(__extmap)));
        }

        /// <summary>
        /// The message is built with str, and the call always throws because the record supports no
        /// empty form.
        /// </summary>
        public override clojure.lang.IPersistentCollection empty()
        {
            throw new System.InvalidOperationException((string)((clojure.lang.IFn)const__21.getRawRoot()).invoke("Can't create empty: ", "datascript.parser.RulesVar"));
        }

        public override clojure.lang.IPersistentMap cons(object entry)
        {
            return (clojure.lang.IPersistentMap)const__6.invoke(this, entry);
        }

        /// <summary>
        /// The record itself serves as the not-found marker, so a key stored with a nil value still
        /// yields an entry. Only a truly absent key, where valAt hands back this, yields null.
        /// </summary>
        public override clojure.lang.IMapEntry entryAt(object key)
        {
            object value = (object)valAt(key, this);
            return (clojure.lang.IMapEntry)(!clojure.lang.Util.identical(this, value) ? clojure.lang.MapEntry.create(key, value) : null);
        }

        public override clojure.lang.ISeq seq()
        {
            // Concatenates the empty field vector with __extmap. seq turns a record with no
            // entries into null rather than an empty sequence.
            return (clojure.lang.ISeq)((clojure.lang.IFn)const__15.getRawRoot()).invoke(((clojure.lang.IFn)const__16.getRawRoot()).invoke(clojure.lang.PersistentVector.EMPTY, __extmap));
        }

        public override System.Collections.Generic.IEnumerator<clojure.lang.IMapEntry> __n340d4d2c9f7d68221693fc07()
        {
            // Enumerates the empty field list followed by the entries of __extmap.
            return (System.Collections.Generic.IEnumerator<clojure.lang.IMapEntry>)(System.Collections.Generic.IEnumerator<object>) new clojure.lang.RecordEnumerable(this, clojure.lang.PersistentVector.EMPTY, clojure.lang.RT.iter(__extmap)).GetEnumerator();
        }

        public override clojure.lang.IPersistentMap assoc(object key, object value)
        {
            // Returns a new record and leaves this one untouched. The two-argument constructor
            // resets both cached hash values to zero for the new contents.
            return (clojure.lang.IPersistentMap)new RulesVar(__meta, ((clojure.lang.IFn)const__9.getRawRoot()).invoke(__extmap, key, value));
        }

        public override clojure.lang.IPersistentMap assocEx(object key, object value)
        {
            // Unlike assoc, an existing key, even one mapped to nil, is an error rather than a
            // replacement.
            if (containsKey(key))
            {
                throw new System.Exception("Key already present");
            }
            return (clojure.lang.IPersistentMap)assoc(key, value);
        }

        public override clojure.lang.IPersistentMap without(object key)
        {
            // contains? against the empty set is false for every key, so the first branch below is
            // the one taken.
            object isField = ((clojure.lang.IFn)const__10.getRawRoot()).invoke(clojure.lang.PersistentHashSet.EMPTY, key);
            // dissoc removes the key from __extmap, and not-empty turns a now-empty map into null.
            // For example, removing the only extra key leaves a record whose count is 0 and whose
            // seq is null.
            return (clojure.lang.IPersistentMap)(isField == null || isField is bool && !(bool)isField ? new RulesVar(__meta, (object)((clojure.lang.IFn)const__14.getRawRoot()).invoke(((clojure.lang.IFn)const__11.getRawRoot()).invoke(__extmap, key))) : (object)((clojure.lang.IFn)const__11.getRawRoot()).invoke(((clojure.lang.IFn)const__12.getRawRoot()).invoke(((clojure.lang.IFn)const__13.getRawRoot()).invoke(clojure.lang.PersistentArrayMap.EMPTY, this), __meta), key));
        }

        public override clojure.lang.Associative __n91bdb72e71ba818ea9b6e136(object key, object value)
        {
            // Behaves the same as assoc, but is typed as Associative.
            return (clojure.lang.Associative)new RulesVar(__meta, ((clojure.lang.IFn)const__9.getRawRoot()).invoke(__extmap, key, value));
        }

        public override int __n143e375b54a12c364671503c()
        {
            // Same sum as count: zero fields plus the size of __extmap.
            return clojure.lang.RT.intCast(clojure.lang.Numbers.add(0L, (long)clojure.lang.RT.count(__extmap)));
        }

        public override clojure.lang.IPersistentCollection __n63652787d44f2f4dfe36c090(object entry)
        {
            // Shares imap-cons with cons, so adding an entry goes through assoc in the same way.
            return (clojure.lang.IPersistentCollection)const__6.invoke(this, entry);
        }

        public override int __n95c1fc031f3a645cd146716e()
        {
            return clojure.lang.RT.intCast(clojure.lang.Numbers.add(0L, (long)clojure.lang.RT.count(__extmap)));
        }

        public override int get_Count()
        {
            return count();
        }

        /// <summary>
        /// This view is fixed-size, read-only and reported as synchronized. The members Add,
        /// Remove, Clear and set_Item that would change it throw NotSupportedException.
        /// </summary>
        public override bool get_IsFixedSize()
        {
            return clojure.lang.RT.booleanCast((object)true);
        }

        public override bool get_IsReadOnly()
        {
            return clojure.lang.RT.booleanCast((object)true);
        }

        public override bool get_IsSynchronized()
        {
            return clojure.lang.RT.booleanCast((object)true);
        }

        public override object get_Item(object key)
        {
            return (object)valAt(key);
        }

        public override void set_Item(object key, object value)
        {
            throw new System.NotSupportedException();
        }

        public override void Remove(object key)
        {
            throw new System.NotSupportedException();
        }

        public override System.Collections.ICollection get_Keys()
        {
            // Keys are gathered into a set. A nil key list from an empty record becomes an empty
            // set.
            return (System.Collections.ICollection)((clojure.lang.IFn)const__0.getRawRoot()).invoke(((clojure.lang.IFn)const__2.getRawRoot()).invoke(this));
        }

        public override object get_SyncRoot()
        {
            return this;
        }

        /// <summary>
        /// Values are also collected into a set, so duplicates collapse. For example, two keys both
        /// mapped to 1 give a Values collection of one element while count stays 2.
        /// </summary>
        public override System.Collections.ICollection get_Values()
        {
            return (System.Collections.ICollection)((clojure.lang.IFn)const__0.getRawRoot()).invoke(((clojure.lang.IFn)const__1.getRawRoot()).invoke(this));
        }

        public override void Add(object key, object value)
        {
            throw new System.NotSupportedException();
        }

        public override void Clear()
        {
            throw new System.NotSupportedException();
        }

        public override bool Contains(object key)
        {
            return containsKey(key);
        }

        public override void CopyTo(System.Array array, int index)
        {
            // Copying into an array is refused outright, whatever the arguments.
            throw new System.InvalidOperationException();
        }

        public override System.Collections.IDictionaryEnumerator __n963379ade8952e488784a616()
        {
            // Wraps the record in a read-only dictionary enumerator over its entries.
            return new clojure.lang.Runtime.ImmutableDictionaryEnumerator(this);
        }

        public override System.Collections.IEnumerator __n6444e0aa272a36d38da71428()
        {
            // Uses the same RecordEnumerable path as the generic enumerator, exposed as a
            // non-generic IEnumerator.
            return (System.Collections.IEnumerator)(System.Collections.Generic.IEnumerator<object>) new clojure.lang.RecordEnumerable(this, clojure.lang.PersistentVector.EMPTY, clojure.lang.RT.iter(__extmap)).GetEnumerator();
        }

        /// <summary>
        /// Reports no supported arity for any argument count.
        /// </summary>
        public override bool HasArity(int arity)
        {
            return false;
        }
    }
}
