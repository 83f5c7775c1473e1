/*
 * Record-like persistent map with one declared key, `:x`, which lives in a field, while any other
 * keys live in an extension map. Lookups, counts, seq and enumeration all combine the field with
 * the extension map. Updates return new maps built through cached dynamic call sites and never
 * change this instance. The static constructor resolves the keywords and clojure.core vars once,
 * and most members call those vars through their root values. The `IDictionary` surface is
 * read-only: the mutators throw, and reads go through `valAt` and `containsKey`.
 */
using System;
using System.Collections.Generic;
using clojure.lang;
using Tuple = clojure.lang.Tuple;
using System.Runtime.CompilerServices;
using IList = System.Collections.IList;
using IDictionary = System.Collections.IDictionary;
using IDictionaryEnumerator = System.Collections.IDictionaryEnumerator;
namespace datascript.test.db
{
    [Serializable]
    public partial class HashBeef : DeftypeBase.datascript.test.db.HashBeef22878, Associative, IPersistentMap, ILookup, IObj, IPersistentCollection, IDictionary, IHashEq, IRecord, IKeywordLookup, Counted
    {            
            /// <summary>
            /// Resolves each keyword, tuple, set and clojure.core var once. Instance members read
            /// most vars through `getRawRoot` at call time, so a rebound root changes their
            /// behaviour. `const__8` is instead invoked as a `Var` itself.
            /// </summary>
            static HashBeef()
            {
                const__0 = ((Keyword)(RT.keyword(((string)null), "x")));
                // `const__1` and `const__18` both hold the one-element key list `[:x]`, which the
                // two enumerators pass to `RecordEnumerable`.
                const__1 = ((AFn)(Tuple.create(((Keyword)(RT.keyword(((string)null), "x"))))));
                const__2 = ((Var)(RT.var("clojure.core", "set")));
                const__3 = ((Var)(RT.var("clojure.core", "vals")));
                const__4 = ((Var)(RT.var("clojure.core", "keys")));
                const__5 = ((Var)(RT.var("clojure.core", "+")));
                const__6 = ((object)(1));
                const__7 = ((Var)(RT.var("clojure.core", "count")));
                const__8 = ((Var)(RT.var("clojure.core", "imap-cons")));
                const__9 = ((object)(1));
                const__10 = ((Var)(RT.var("clojure.core", "identical?")));
                const__11 = ((Var)(RT.var("clojure.core", "assoc")));
                const__12 = ((Var)(RT.var("clojure.core", "contains?")));
                const__13 = ((AFn)(PersistentHashSet.create(((Keyword)(RT.keyword(((string)null), "x"))))));
                const__14 = ((Var)(RT.var("clojure.core", "dissoc")));
                const__15 = ((Var)(RT.var("clojure.core", "with-meta")));
                const__16 = ((Var)(RT.var("clojure.core", "into")));
                const__17 = ((Var)(RT.var("clojure.core", "not-empty")));
                const__18 = ((AFn)(Tuple.create(((Keyword)(RT.keyword(((string)null), "x"))))));
                const__19 = ((Var)(RT.var("clojure.core", "seq")));
                const__20 = ((Var)(RT.var("clojure.core", "concat")));
                const__21 = ((Var)(RT.var("clojure.core", "not")));
                const__22 = ((Var)(RT.var("clojure.core", "boolean")));
                const__23 = ((Var)(RT.var("clojure.core", "class")));
                const__24 = ((Var)(RT.var("clojure.core", "=")));
                const__25 = ((Var)(RT.var("clojure.core", "str")));
                const__26 = ((object)(1));
                const__27 = ((Var)(RT.var("clojure.core", "get")));
                const__28 = ((Var)(RT.var("clojure.core", "zero?")));
                const__29 = ((Var)(RT.var("clojure.core", "int")));
                const__30 = ((Var)(RT.var("clojure.core", "bit-xor")));
                const__31 = ((object)(-1665353320));
                const__32 = ((object)(((long)(48879))));
            }

        /// <summary>
        /// All values go straight to the base. Hash slots of zero arrive from the shorter
        /// overloads.
        /// </summary>
        public HashBeef(object x, object __meta, object __extmap, int __hash, int __hasheq) : base(x, __meta, __extmap, __hash, __hasheq)
        {
        }
        
        public HashBeef(object x) : this(x, null, null, 0, 0)
        {
        }

        public HashBeef(object x, object __meta, object __extmap) : this(x, __meta, __extmap, 0, 0)
        {
        }
        
        /// <summary>
        /// The declared field list is a vector holding the symbol `x` with no namespace.
        /// </summary>
        public static IPersistentVector getBasis()
        {
            return Tuple.create(((Symbol)(Symbol.intern(((string)null), "x"))));
        }
        
        /// <summary>
        /// Takes `:x` out of the given map (null if absent), removes it, and keeps the rest as the
        /// extension map. `RT.seqOrElse` turns an emptied map into null. For example, `{:x 1 :y 2}`
        /// gives `x = 1` with extension `{:y 2}`, and `{:y 2}` gives `x = null`. Metadata always
        /// starts as null.
        /// </summary>
        public static HashBeef create(IPersistentMap __m)
        {
            Keyword key;
            object x = ((ILookup)(__m)).valAt(((Keyword)(key = ((Keyword)(Keyword.intern("x"))))), null);
            __m = ((IPersistentMap)(__m.without(key)));
            return new HashBeef(x, null, ((object)(RT.seqOrElse(((object)(__m))))));
        }

        /// <summary>
        /// Returns the same fixed constant for every instance and ignores `x` and the extension
        /// map. All instances therefore hash alike, and hashed collections must rely on equality to
        /// tell them apart.
        /// </summary>
        public override int hasheq()
        {
            return ((int)(((long)(48879L))));
        }

        public override bool Equals(object obj)
        {
            // Compares by map entries only, so any map with the same keys and values counts as
            // equal, whatever its type or metadata.
            return (APersistentMap.mapEquals(((IPersistentMap)(this)), ((object)(obj)))) ? true : false;
        }
        
        public override IPersistentMap meta()
        {
            return ((IPersistentMap)(__meta));
        }

        /// <summary>
        /// Builds a new instance that keeps the field, extension map and cached hashes and replaces
        /// only the metadata. The original is left as it was.
        /// </summary>
        public override IObj withMeta(IPersistentMap meta)
        {
            return ((IObj)(__interop_ctor_22893(typeof(HashBeef),x,meta,__extmap,__hash,__hasheq)));
        }
        
        /// <summary>
        /// Creates an instance of `t` by running the shared call site `sf0` with the five
        /// constructor arguments, then casts the result to the base type.
        /// </summary>
        public static DeftypeBase.datascript.test.db.HashBeef22878 __interop_ctor_22893(System.Type t,object __temp_1,object __temp_2,object __temp_3,int __temp_4,int __temp_5)
        {
            CallSite<Func<CallSite,System.Type,object,object,object,int,int,object>> __site__temp_22891 = __InternalDynamicExpressionInits_22892.sf0;
            return (DeftypeBase.datascript.test.db.HashBeef22878)__site__temp_22891.Target(__site__temp_22891,t,((object)(__temp_1)),((object)(__temp_2)),((object)(__temp_3)),((int)(__temp_4)),((int)(__temp_5)));
        }

        public override object valAt(object k)
        {
            return this.valAt(((object)(k)), ((object)(null)));
        }

        /// <summary>
        /// The switch on the key's hash only filters. Only an object identical to the `:x` keyword
        /// returns the field. Every other key, including a string `"x"`, falls through to the
        /// extension map, and a null extension map yields `else__`.
        /// </summary>
        public override object valAt(object k, object else__)
        {
            object kw = k;
            switch(Util.hash(kw))
            {
                case unchecked((int)(-686578511)):
                if(kw == (object)const__0)
                    return x;
                break;
            }
            return RT.get(((object)(__extmap)), ((object)(k)), ((object)(else__)));
        }

        /// <summary>
        /// Returns a thunk only for `:x`, and gives it the class of this instance obtained through
        /// clojure.core/class. Any other keyword gets null.
        /// </summary>
        public override ILookupThunk getLookupThunk(Keyword k)
        {
            object gclass = ((IFn)(const__23.getRawRoot())).invoke(this);
            object kw = k;
            switch(Util.hash(kw))
            {
                case unchecked((int)(-686578511)):
                if(kw == (object)const__0)
                    return new XLookupThunk(((IPersistentMap)(null)), ((object)(gclass)));
                break;
            }
            return null;
        }

        public override int count()
        {
            // Adds one for the always-present field to the extension map's size. A null extension
            // map counts as 0, so `new HashBeef(5)` has count 1.
            return ((int)(RT.intCast(Numbers.add(((long)(1L)),((long)(RT.count(((object)(__extmap)))))))));
        }
        
        public override IPersistentCollection empty()
        {
            // Always throws `InvalidOperationException`, with a message built by clojure.core/str
            // that names the type.
            throw new System.InvalidOperationException(((string)((((IFn)(const__25.getRawRoot())).invoke(((object)("Can't create empty: ")), ((object)("datascript.test.db.HashBeef")))))));
        }
        
        public override IPersistentMap cons(object o)
        {
            // Delegates to clojure.core/imap-cons, which adds the argument's entry or entries to
            // this map through `assoc`.
            return ((IPersistentMap)(((IFn)(const__8)).invoke(this, ((object)(o)))));
        }

        public override IMapEntry entryAt(object k)
        {
            // Passes this instance as the not-found sentinel, so a key stored with a null value
            // still yields an entry. The key counts as absent only when the sentinel itself comes
            // back.
            object v = this.valAt(((object)(k)), ((object)(this)));
            return ((IMapEntry)(v == this ? null : MapEntry.create(((object)(k)), ((object)(v)))));
        }
        
        public override ISeq seq()
        {
            // Puts the `:x` entry first and then the extension map's entries, using concat and
            // seq. The result is never null, because the `:x` entry is always present.
            return ((ISeq)(((IFn)(const__19.getRawRoot())).invoke(((object)(((IFn)(const__20.getRawRoot())).invoke(((object)(Tuple.create(((MapEntry)(MapEntry.create(((object)(const__0)), ((object)(x)))))))), ((object)(__extmap))))))));
        }

        IEnumerator<IMapEntry> IEnumerable<IMapEntry>.GetEnumerator()
        {
            // Hands `RecordEnumerable` this lookup, the key list `[:x]` and an iterator over the
            // extension map, so the field is visited before the extension entries.
            return ((System.Collections.Generic.IEnumerator<IMapEntry>)(((IEnumerable<object>)(new RecordEnumerable(((ILookup)(this)), ((IPersistentVector)(const__18)), ((System.Collections.IEnumerator)(RT.iter(((object)(__extmap))))))))).GetEnumerator());
        }
        
        public override IPersistentMap assoc(object k, object v)
        {
            object isX;
            // If `k` is identical to `:x`, the new instance takes `v` as `x`. Otherwise `x` stays
            // and the pair is assoc'ed into the extension map, where a null map becomes a
            // one-entry map. For example, `assoc(:y, 2)` on `new HashBeef(1)` gives extension `{:y
            // 2}` and count 2. Metadata is carried over in both branches.
            return ((IPersistentMap)((((isX = ((IFn)(const__10.getRawRoot())).invoke(const__0, ((object)(k))))) == null || isX is bool && !(bool)isX) ? __interop_ctor_22895(typeof(HashBeef),x,__meta,((object)(((IFn)(const__11.getRawRoot())).invoke(__extmap, ((object)(k)), ((object)(v)))))) : __interop_ctor_22894(typeof(HashBeef),v,__meta,__extmap)));
        }
        
        /// <summary>
        /// Three-argument constructor path for the `:x` branch of `assoc`. It has its own call
        /// site, `sf1`.
        /// </summary>
        public static DeftypeBase.datascript.test.db.HashBeef22878 __interop_ctor_22894(System.Type t,object __temp_1,object __temp_2,object __temp_3)
        {
            CallSite<Func<CallSite,System.Type,object,object,object,object>> __site__temp_22891 = __InternalDynamicExpressionInits_22892.sf1;
            return (DeftypeBase.datascript.test.db.HashBeef22878)__site__temp_22891.Target(__site__temp_22891,t,((object)(__temp_1)),((object)(__temp_2)),((object)(__temp_3)));
        }
        
        /// <summary>
        /// Three-argument constructor path for the extension branch of `assoc`, with call site
        /// `sf2`.
        /// </summary>
        public static DeftypeBase.datascript.test.db.HashBeef22878 __interop_ctor_22895(System.Type t,object __temp_1,object __temp_2,object __temp_3)
        {
            CallSite<Func<CallSite,System.Type,object,object,object,object>> __site__temp_22891 = __InternalDynamicExpressionInits_22892.sf2;
            return (DeftypeBase.datascript.test.db.HashBeef22878)__site__temp_22891.Target(__site__temp_22891,t,((object)(__temp_1)),((object)(__temp_2)),((object)(__temp_3)));
        }
        
        public override IPersistentMap assocEx(object k, object v)
        {
            // `assocEx` refuses existing keys, including `:x`, which is always present. It throws
            // a plain `System.Exception`.
            if((this.containsKey(k)))
                throw new System.Exception(((string)("Key already present")));
            return this.assoc(((object)(k)), ((object)(v)));
        }

        public override IPersistentMap without(object k)
        {
            object isField;
            // Removing a key other than `:x` dissocs it from the extension map, and not-empty
            // stores null in place of an empty map. Removing `:x` cannot keep this type, so the
            // entries are poured into an empty array map, the metadata is reattached and `:x` is
            // dissoc'ed, which returns a plain persistent map.
            return ((IPersistentMap)((((isField = ((IFn)(const__12.getRawRoot())).invoke(const__13, k))) == null || isField is bool && !(bool)isField) ? __interop_ctor_22896(typeof(HashBeef),x,__meta,((object)(((IFn)(const__17.getRawRoot())).invoke(((object)(((IFn)(const__14.getRawRoot())).invoke(__extmap, ((object)(k))))))))) : ((object)(((IFn)(const__14.getRawRoot())).invoke(((object)(((IFn)(const__15.getRawRoot())).invoke(((object)(((IFn)(const__16.getRawRoot())).invoke(((object)(PersistentArrayMap.EMPTY)), ((object)(this))))), ((object)(__meta))))), ((object)(k)))))));
        }
        
        /// <summary>
        /// Constructor path used only by the non-`:x` branch of `without`, with call site `sf3`.
        /// </summary>
        public static DeftypeBase.datascript.test.db.HashBeef22878 __interop_ctor_22896(System.Type t,object __temp_1,object __temp_2,object __temp_3)
        {
            CallSite<Func<CallSite,System.Type,object,object,object,object>> __site__temp_22891 = __InternalDynamicExpressionInits_22892.sf3;
            return (DeftypeBase.datascript.test.db.HashBeef22878)__site__temp_22891.Target(__site__temp_22891,t,((object)(__temp_1)),((object)(__temp_2)),((object)(__temp_3)));
        }
        
        /// <summary>
        /// Same branching as the public `assoc`, but it runs through call sites `sf4` and `sf5`, so
        /// a change to one must be mirrored in the other.
        /// </summary>
        Associative Associative.assoc(object k, object v)
        {
            object isX;
            return ((Associative)((((isX = ((IFn)(const__10.getRawRoot())).invoke(const__0, ((object)(k))))) == null || isX is bool && !(bool)isX) ? __interop_ctor_22898(typeof(HashBeef),x,__meta,((object)(((IFn)(const__11.getRawRoot())).invoke(__extmap, ((object)(k)), ((object)(v)))))) : __interop_ctor_22897(typeof(HashBeef),v,__meta,__extmap)));
        }
        
        public static DeftypeBase.datascript.test.db.HashBeef22878 __interop_ctor_22897(System.Type t,object __temp_1,object __temp_2,object __temp_3)
        {
            CallSite<Func<CallSite,System.Type,object,object,object,object>> __site__temp_22891 = __InternalDynamicExpressionInits_22892.sf4;
            return (DeftypeBase.datascript.test.db.HashBeef22878)__site__temp_22891.Target(__site__temp_22891,t,((object)(__temp_1)),((object)(__temp_2)),((object)(__temp_3)));
        }
        
        public static DeftypeBase.datascript.test.db.HashBeef22878 __interop_ctor_22898(System.Type t,object __temp_1,object __temp_2,object __temp_3)
        {
            CallSite<Func<CallSite,System.Type,object,object,object,object>> __site__temp_22891 = __InternalDynamicExpressionInits_22892.sf5;
            return (DeftypeBase.datascript.test.db.HashBeef22878)__site__temp_22891.Target(__site__temp_22891,t,((object)(__temp_1)),((object)(__temp_2)),((object)(__temp_3)));
        }

        /// <summary>
        /// Repeats the count rule of `count()`, so an edit to one must be applied to all three
        /// count members.
        /// </summary>
        int IPersistentCollection.count()
        {
            return ((int)(RT.intCast(Numbers.add(((long)(1L)),((long)(RT.count(((object)(__extmap)))))))));
        }
        
        IPersistentCollection IPersistentCollection.cons(object o)
        {
            // Same imap-cons delegation as the public `cons`, returned as a collection.
            return ((IPersistentCollection)(((IFn)(const__8)).invoke(this, ((object)(o)))));
        }

        int Counted.count()
        {
            // Third copy of the count rule, for `Counted`.
            return ((int)(RT.intCast(Numbers.add(((long)(1L)),((long)(RT.count(((object)(__extmap)))))))));
        }

        public override int Count
        {
            // `Count` delegates to `count()`, so it gives the same one-plus-extension result.
            get { return this.count(); }
        }

        public override bool IsFixedSize
        {
            // `RT.booleanCast(true)` always yields true, and the next two properties use the same
            // expression.
            get { return ((bool)(RT.booleanCast(((object)(true))))); }
        }

        public override bool IsReadOnly
        {
            get { return ((bool)(RT.booleanCast(((object)(true))))); }
        }

        public override bool IsSynchronized
        {
            get { return ((bool)(RT.booleanCast(((object)(true))))); }
        }

        public override object this[object k]
        {
            // Reading a missing key returns null rather than throwing, while writing always
            // throws.
            get { return this.valAt(((object)(k))); }
            set { throw new System.NotSupportedException(); }
        }

        public override void Remove(object key)
        {
            // `Remove` always throws; key removal goes only through `without`.
            throw new System.NotSupportedException();
        }

        public override System.Collections.ICollection Keys
        {
            // Builds a clojure set from the map's keys, which are `:x` plus the extension keys.
            get { return ((System.Collections.ICollection)(((IFn)(const__2.getRawRoot())).invoke(((object)(((IFn)(const__4.getRawRoot())).invoke(this)))))); }
        }
        
        public override object SyncRoot
        {
            // The instance itself serves as the lock object.
            get { return this; }
        }

        public override System.Collections.ICollection Values
        {
            // Collects the values into a set, so equal values collapse into one. For example, `x =
            // 1` with extension `{:y 1}` yields a single 1.
            get { return ((System.Collections.ICollection)(((IFn)(const__2.getRawRoot())).invoke(((object)(((IFn)(const__3.getRawRoot())).invoke(this)))))); }
        }

        public override void Add(object key, object value)
        {
            // `Add` always throws, because adding goes only through `assoc`.
            throw new System.NotSupportedException();
        }

        public override void Clear()
        {
            // `Clear` always throws.
            throw new System.NotSupportedException();
        }

        public override bool Contains(object key)
        {
            // Membership is decided by `containsKey`, not by the enumerators.
            return this.containsKey(key);
        }

        public override void CopyTo(System.Array array, int index)
        {
            // Throws `InvalidOperationException`, unlike the other mutators, which throw
            // `NotSupportedException`.
            throw new System.InvalidOperationException();
        }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            // Wraps this instance, seen through its `IDictionary` view, in
            // `ImmutableDictionaryEnumerator` to produce key/value pairs.
            return ((IDictionaryEnumerator)(new clojure.lang.Runtime.ImmutableDictionaryEnumerator(((System.Collections.IDictionary)(this)))));
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Same as the generic enumerator, but it uses `const__1`, which holds the same key
            // list `[:x]`.
            return ((System.Collections.IEnumerator)(((IEnumerable<object>)(new RecordEnumerable(((ILookup)(this)), ((IPersistentVector)(const__1)), ((System.Collections.IEnumerator)(RT.iter(((object)(__extmap))))))))).GetEnumerator());
        }
        
        public override bool HasArity(int arity)
        {
            // Reports no arity as supported, whatever value is asked about.
            return false;
        }
        }

}
