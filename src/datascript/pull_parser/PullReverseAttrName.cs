/*
 * Implements an immutable persistent map with two fixed entries, :attr and :rattr, held in fields,
 * plus an optional extension map for any other key. Reads compare the key to the two interned
 * keywords by reference and otherwise fall through to the extension map. Writes return a new
 * instance, and removing one of the two field keys turns the result into a plain array map.
 * Presence checks use the record itself as the not-found marker, so a key mapped to null still
 * counts as present. The unordered hash is computed on first use and cached, and the .NET
 * dictionary members read through the map and reject every change.
 */
using System;
using System.Collections;
using clojure.lang;
using Tuple = clojure.lang.Tuple;
using DeftypeBase.datascript.pull_parser;

namespace datascript.pull_parser
{
    /// <summary>
    /// Record datascript.pull-parser/PullReverseAttrName [attr rattr]: a reverse attribute of a pull
    /// pattern. It reads as a map with the keys :attr and :rattr; any other key lives in the extension map.
    /// </summary>
    [Serializable]
    public class PullReverseAttrName : PullReverseAttrName16478
    {
        /// <summary>
        /// Keywords are interned, so valAt and assoc can compare a key to these by reference; a
        /// symbol or string never matches.
        /// </summary>
        static readonly Keyword AttrKey = RT.keyword(null, "attr");
        static readonly Keyword RattrKey = RT.keyword(null, "rattr");
        /// <summary>
        /// Lets without decide whether the result can stay a record.
        /// </summary>
        static readonly IPersistentSet FieldKeys = PersistentHashSet.create(new object[] { AttrKey, RattrKey });

        /// <summary>
        /// Carries cached hash values: withMeta passes them along because metadata takes no part in
        /// equality, and create passes 0 so they are computed later.
        /// </summary>
        public PullReverseAttrName(object attr, object rattr, object meta, object extmap, int hash, int hasheq) : base(attr, rattr, meta, extmap, hash, hasheq) { }

        public PullReverseAttrName(object attr, object rattr) : base(attr, rattr) { }

        public PullReverseAttrName(object attr, object rattr, object meta, object extmap) : base(attr, rattr, meta, extmap) { }

        public static IPersistentVector getBasis() => Tuple.create(Symbol.intern("attr"), Symbol.intern("rattr"));

        /// <summary>
        /// Builds the record from a map: :attr and :rattr go to their fields, the rest (or null when
        /// nothing is left) to the extension map.
        /// </summary>
        public static PullReverseAttrName create(IPersistentMap vals)
        {
            // A missing :attr or :rattr gives a null field rather than an error. Example: {:attr
            // :a :x 1} yields attr :a, rattr null and extension {:x 1}, while {:attr :a :rattr :b}
            // leaves an empty rest, which seqOrElse turns into a null extension map.
            object attr = vals.valAt(AttrKey, null);
            object rattr = vals.valAt(RattrKey, null);
            vals = vals.without(AttrKey).without(RattrKey);
            return new PullReverseAttrName(attr, rattr, null, RT.seqOrElse(vals), 0, 0);
        }

        public override IPersistentMap meta() => (IPersistentMap)__meta;

        public override IObj withMeta(IPersistentMap meta) => new PullReverseAttrName(attr, rattr, meta, __extmap, __hash, __hasheq);

        public override object valAt(object k) => valAt(k, null);

        public override object valAt(object k, object notFound)
        {
            // The two fields are always present, so these keys return their value, even null, and
            // never notFound.
            if (k == (object)AttrKey) return attr;
            if (k == (object)RattrKey) return rattr;
            return RT.get(__extmap, k, notFound);
        }

        /// <summary>
        /// Thunks for the two fields; any other keyword gets null, so the caller looks it up the ordinary way.
        /// </summary>
        public override ILookupThunk getLookupThunk(Keyword k)
        {
            if (k == AttrKey) return new PullReverseAttrNameAttrThunk(GetType());
            if (k == RattrKey) return new PullReverseAttrNameRattrThunk(GetType());
            return null;
        }

        public override IPersistentMap assoc(object k, object v)
        {
            // Changing a field goes through the short constructor, which is not given the cached
            // hashes.
            if (k == (object)AttrKey) return new PullReverseAttrName(v, rattr, __meta, __extmap);
            if (k == (object)RattrKey) return new PullReverseAttrName(attr, v, __meta, __extmap);
            return new PullReverseAttrName(attr, rattr, __meta, RT.assoc(__extmap, k, v));
        }

        public override IPersistentMap assocEx(object k, object v)
        {
            // Because :attr and :rattr always count as present, assocEx on either of them always
            // throws.
            if (containsKey(k)) throw new Exception("Key already present");
            return assoc(k, v);
        }

        /// <summary>
        /// Removing a field leaves a plain map (with the metadata); removing another key keeps the record.
        /// </summary>
        public override IPersistentMap without(object k)
        {
            if (FieldKeys.contains(k))
            {
                // The copy starts from an empty array map that carries this record's metadata and
                // takes every entry, fields included, before dropping k. Example: dropping :rattr
                // from {:attr :a :rattr :b :x 1} gives the plain map {:attr :a :x 1}.
                IPersistentMap m = (IPersistentMap)PersistentArrayMap.EMPTY.withMeta((IPersistentMap)__meta);
                for (ISeq s = seq(); s != null; s = s.next()) m = m.cons(s.first());
                return m.without(k);
            }
            // A non-field key keeps the record; if the extension map becomes empty, seqOrElse
            // stores null instead.
            return new PullReverseAttrName(attr, rattr, __meta, RT.seqOrElse(__extmap == null ? null : ((IPersistentMap)__extmap).without(k)));
        }

        public override IPersistentMap cons(object e) => (IPersistentMap)RT.var("clojure.core", "imap-cons").invoke(this, e);

        /// <summary>
        /// Always counts both fields, null or not, so {:attr nil :rattr nil} has count 2.
        /// </summary>
        public override int count() => 2 + RT.count(__extmap);

        /// <summary>
        /// The record itself serves as the not-found value because no entry can hold it; a key
        /// mapped to null in the extension map is still present.
        /// </summary>
        public override bool containsKey(object k) => !Util.identical(this, valAt(k, this));

        public override IMapEntry entryAt(object k)
        {
            object v = valAt(k, this);
            return Util.identical(this, v) ? null : MapEntry.create(k, v);
        }

        public override IPersistentCollection empty() => throw new InvalidOperationException("Can't create empty: datascript.pull_parser.PullReverseAttrName");

        /// <summary>
        /// equiv requires the same runtime type, while Equals compares entries with any map, so an
        /// ordinary map with the same entries is Equals to the record but not equiv.
        /// </summary>
        public override bool equiv(object o) => ReferenceEquals(this, o) || (o != null && o.GetType() == GetType() && APersistentMap.mapEquals(this, o));

        public override bool Equals(object o) => APersistentMap.mapEquals(this, o);

        public override int GetHashCode() => hasheq();

        public override ISeq seq()
        {
            ISeq ext = RT.seq(__extmap);
            return new Cons(MapEntry.create(AttrKey, attr), new Cons(MapEntry.create(RattrKey, rattr), ext));
        }

        public override int hasheq()
        {
            // A stored 0 means the hash has not been computed yet, so a record whose real hash is
            // 0 recomputes it on each call.
            if (__hasheq == 0) __hasheq = Murmur3.HashUnordered(this);
            return __hasheq;
        }

        public override int get_Count() => count();

        public override bool get_IsFixedSize() => true;

        public override bool get_IsReadOnly() => true;

        public override bool get_IsSynchronized() => true;

        public override object get_Item(object k) => valAt(k);

        public override void set_Item(object k, object v) => throw new NotSupportedException();

        public override void Remove(object k) => throw new NotSupportedException();

        /// <summary>
        /// Keys and Values are sets built through clojure.core, so equal values collapse: Values of
        /// {:attr :x :rattr :x} has one element.
        /// </summary>
        public override ICollection get_Keys() => (ICollection)RT.var("clojure.core", "set").invoke(RT.var("clojure.core", "keys").invoke(this));

        public override object get_SyncRoot() => this;

        public override ICollection get_Values() => (ICollection)RT.var("clojure.core", "set").invoke(RT.var("clojure.core", "vals").invoke(this));

        public override void Add(object k, object v) => throw new NotSupportedException();

        public override void Clear() => throw new NotSupportedException();

        public override bool Contains(object k) => containsKey(k);

        public override void CopyTo(Array array, int i) => throw new InvalidOperationException();

        public override bool HasArity(int n) => false;
    }
}
