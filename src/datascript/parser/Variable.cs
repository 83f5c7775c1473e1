/*
 * Implements an immutable, record-style map whose one fixed key is :symbol, with any other keys
 * kept in an extension map, and takes part in the parser's traversal protocol by handing the
 * wrapped symbol to the namespace functions collect, collect-vars-acc and postwalk. The static
 * constructor resolves keywords and vars once; methods then call core functions through the vars'
 * current roots. Updates never mutate: assoc, without and withMeta build new instances through
 * cached dynamic call sites, sending :symbol to the field and other keys to the extension map. The
 * IDictionary mutators throw, so .NET collection code sees a read-only map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using clojure.lang;


namespace datascript.parser
{
    [Serializable]
    public partial class Variable : DeftypeBase.datascript.parser.Variable17969, IObj, IPersistentMap, Associative, ITraversable, ILookup, IPersistentCollection, IRecord, IHashEq, IKeywordLookup, Counted
    {
        
        /// <summary>
        /// const__1 and const__18 are the same one-element field list [:symbol] used by the two
        /// enumerators, and const__13 is the set #{:symbol} that without tests membership against.
        /// </summary>
        static Variable()
        {
            const__0 = RT.keyword(null, "symbol");
            const__1 = (AFn)clojure.lang.Tuple.create(RT.keyword(null, "symbol"));
            const__2 = RT.var("clojure.core", "set");
            const__3 = RT.var("clojure.core", "vals");
            const__4 = RT.var("clojure.core", "keys");
            const__5 = RT.var("clojure.core", "+");
            const__6 = (object)1;
            const__7 = RT.var("clojure.core", "count");
            const__8 = RT.var("clojure.core", "imap-cons");
            const__9 = (object)1;
            const__10 = RT.var("clojure.core", "identical?");
            const__11 = RT.var("clojure.core", "assoc");
            const__12 = RT.var("clojure.core", "contains?");
            const__13 = (AFn)PersistentHashSet.create(new object[] { RT.keyword(null, "symbol") });
            const__14 = RT.var("clojure.core", "dissoc");
            const__15 = RT.var("clojure.core", "with-meta");
            const__16 = RT.var("clojure.core", "into");
            const__17 = RT.var("clojure.core", "not-empty");
            const__18 = (AFn)clojure.lang.Tuple.create(RT.keyword(null, "symbol"));
            const__19 = RT.var("clojure.core", "seq");
            const__20 = RT.var("clojure.core", "concat");
            const__21 = RT.var("clojure.core", "not");
            const__22 = RT.var("clojure.core", "boolean");
            const__23 = RT.var("clojure.core", "class");
            const__24 = RT.var("clojure.core", "=");
            const__25 = RT.var("clojure.core", "str");
            const__26 = (object)1;
            const__27 = RT.var("clojure.core", "get");
            const__28 = RT.var("clojure.core", "zero?");
            const__29 = RT.var("clojure.core", "int");
            const__30 = RT.var("clojure.core", "bit-xor");
            const__31 = (object)(-1531971680);
            const__32 = RT.var("datascript.parser", "postwalk");
            const__33 = RT.var("clojure.core", "meta");
            const__34 = RT.var("datascript.parser", "collect");
            const__35 = RT.var("datascript.parser", "collect-vars-acc");
        }


        /// <summary>
        /// Passes all five values straight to the base; withMeta relies on this form to carry the
        /// cached hashes over unchanged.
        /// </summary>
        public  Variable(object symbol, object meta, object extmap, int hash, int hasheq) :
            base(symbol, meta, extmap, hash, hasheq)
        {
        }


        public  Variable(object symbol) : this(symbol, null, null, 0, 0)
        {
        }


        public  Variable(object symbol, object meta, object extmap) : this(symbol, meta, extmap, 0, 0)
        {
        }


        /// <summary>
        /// Names the field as the symbol `symbol`, unlike const__1, which holds the keyword
        /// :symbol.
        /// </summary>
        static public IPersistentVector getBasis()
        {
            return (IPersistentVector)clojure.lang.Tuple.create(Symbol.intern(null, "symbol"));

        }

        /// <summary>
        /// Splits a plain map into field and extras: the :symbol value becomes the field (null if
        /// absent) and RT.seqOrElse turns an empty remainder into null, so {:symbol ?x} yields no
        /// extras while {:symbol ?x, :k 1} keeps {:k 1}.
        /// </summary>
        static public Variable create(IPersistentMap map)
        {
            Keyword key;
            object symbolValue = ((ILookup)map).valAt(key = Keyword.intern("symbol"), null);
            // Removing :symbol first keeps it from appearing twice, once as the field and once
            // among the extras.
            map = (IPersistentMap)map.without(key);
            return new Variable(symbolValue, null, RT.seqOrElse(map), 0, 0);

        }

        /// <summary>
        /// Adds this variable's symbol to the accumulator by handing both to collect-vars-acc.
        /// </summary>
        public override object _collect_vars(object acc)
        {
            return (object)((IFn)((object)const__35.getRawRoot())).invoke(acc, this.symbol);

        }

        /// <summary>
        /// Passes predicate, symbol and accumulator in that order, so collect works on the wrapped
        /// symbol rather than on this record.
        /// </summary>
        public override object _collect(object pred, object acc)
        {
            return (object)((IFn)(const__34.getRawRoot())).invoke(pred, this.symbol, acc);

        }

        /// <summary>
        /// Walks only the symbol, wraps the result in a new Variable built from the symbol alone,
        /// then puts this object's metadata back; extension entries are not copied to the result.
        /// </summary>
        public override object _postwalk(object postwalkFn)
        {
            object walked = __interop_ctor_17984(typeof(global::datascript.parser.Variable), ((IFn)(const__32.getRawRoot())).invoke(this.symbol, postwalkFn));
            object metadata = ((IFn)(const__33.getRawRoot())).invoke(this);
            object test;
            // Metadata is reattached only when it is neither null nor false, following Clojure
            // truthiness; otherwise the fresh instance is returned as built.
            if ((test = metadata) != null)
            {
                if (!(test is bool) || (bool)test)
                {
                    object m = metadata;
                    return (object)((IFn)(const__15.getRawRoot())).invoke(walked, m);
                }
                
            }
            
            return walked;

        }

        /// <summary>
        /// Calls the cached call site sf0 with the type and symbol and casts its result; the other
        /// __interop_ctor helpers follow the same pattern with their own site and argument list.
        /// </summary>
        static public DeftypeBase.datascript.parser.Variable17969 __interop_ctor_17984(global::System.Type type, object symbol)
        {
            global::System.Runtime.CompilerServices.CallSite<global::System.Func<global::System.Runtime.CompilerServices.CallSite, global::System.Type, object, object>> callSite;
            global::System.Runtime.CompilerServices.CallSite<global::System.Func<global::System.Runtime.CompilerServices.CallSite, global::System.Type, object, object>> callSite2;
            callSite = (callSite2 = __InternalDynamicExpressionInits_17983.sf0);
            return (DeftypeBase.datascript.parser.Variable17969)callSite.Target((global::System.Runtime.CompilerServices.CallSite)callSite2, type, symbol);
        }

        /// <summary>
        /// Compares by map contents through mapEquals, so metadata takes no part in equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            return APersistentMap.mapEquals((IPersistentMap)this, obj);

        }

        public override IPersistentMap meta()
        {
            return (IPersistentMap)this.__meta;

        }

        /// <summary>
        /// Keeps symbol, extras and both cached hashes and swaps only the metadata; reusing the
        /// hashes holds because metadata does not affect equality.
        /// </summary>
        public override IObj withMeta(IPersistentMap mt)
        {
            return (IObj)__interop_ctor_17985(typeof(global::datascript.parser.Variable), (object)this.symbol, mt, (object)this.__extmap, this.__hash, this.__hasheq);

        }

        static public DeftypeBase.datascript.parser.Variable17969 __interop_ctor_17985(global::System.Type type, object symbol, object meta, object extmap, int hashCode, int hasheq)
        {
            global::System.Runtime.CompilerServices.CallSite<global::System.Func<global::System.Runtime.CompilerServices.CallSite, global::System.Type, object, object, object, int, int, object>> callSite;
            global::System.Runtime.CompilerServices.CallSite<global::System.Func<global::System.Runtime.CompilerServices.CallSite, global::System.Type, object, object, object, int, int, object>> callSite2;
            callSite = (callSite2 = __InternalDynamicExpressionInits_17983.sf1);
            return (DeftypeBase.datascript.parser.Variable17969)callSite.Target((global::System.Runtime.CompilerServices.CallSite)callSite2, type, symbol, meta, extmap, hashCode, hasheq);
        }

        public override object valAt(object k)
        {
            return (object)((global::datascript.parser.Variable)this).valAt(k, null);

        }

        /// <summary>
        /// A key reaches the field only if its hash matches the case value and it is the same
        /// object as const__0 (:symbol); every other key, including another object with that hash,
        /// is looked up in the extension map, where a null map gives the default. Example:
        /// valAt(:symbol) returns the field, valAt(:k, d) returns RT.get(extmap, :k, d).
        /// </summary>
        public override object valAt(object k, object @default)
        {
            object key = k;
            switch (global::clojure.lang.Util.hash(key))
            {
                case -655727973:
                    if (key == (object)const__0)
                    {
                        return this.symbol;
                    }
                    break;
            }

            return RT.get(this.__extmap, k, @default);

        }
        /// <summary>
        /// Offers a dedicated thunk, capturing this object's class, only for the :symbol keyword;
        /// any other keyword gets null.
        /// </summary>
        public override ILookupThunk getLookupThunk(Keyword k)
        {
            object type = ((IFn)(const__23.getRawRoot())).invoke(this);
            object key = k;
            SymbolLookupThunk thunk;
            switch (Util.hash(key))
            {
                case -655727973:
                    if (key == (object)const__0)
                    {
                        thunk = new SymbolLookupThunk((IPersistentMap)null, type);
                        return (ILookupThunk)thunk;
                    }
                    break;
            }
            
            thunk = null;
            return (ILookupThunk)thunk;

        }

        /// <summary>
        /// One for the fixed field plus the extension map's size; RT.count of a null map is 0, so a
        /// Variable with no extras counts 1.
        /// </summary>
        public override int count()
        {
            return RT.intCast(Numbers.add(1L, (long)RT.count(this.__extmap)));

        }

        /// <summary>
        /// Throws because this type always carries its symbol field, so it has no empty form.
        /// </summary>
        public override IPersistentCollection empty()
        {
            object message = ((IFn)(const__25.getRawRoot())).invoke("Can't create empty: ", "datascript.parser.Variable");
            throw new InvalidOperationException((string)message);

        }

        /// <summary>
        /// Invokes the imap-cons var object itself, not its root, with this map and the entry.
        /// </summary>
        public override IPersistentMap cons(object entry)
        {
            return (IPersistentMap)((IFn)(const__8)).invoke(this, entry);

        }

        /// <summary>
        /// Uses this object as the lookup default, so a key stored with a null value still yields
        /// an entry while a missing key yields null.
        /// </summary>
        public override IMapEntry entryAt(object k)
        {
            object valAt = ((global::datascript.parser.Variable)this).valAt(k, this);
            return (IMapEntry)(Util.identical(this, valAt) ? null : MapEntry.create(k, valAt));

        }

        /// <summary>
        /// Puts the [:symbol value] entry first and the extension entries after it in their own
        /// order; the result is never empty because the field entry is always there.
        /// </summary>
        public override ISeq seq()
        {
            return (ISeq)((IFn)(const__19.getRawRoot())).invoke(((IFn)(const__20.getRawRoot())).invoke(clojure.lang.Tuple.create(MapEntry.create(const__0, this.symbol)), this.__extmap));

        }

        /// <summary>
        /// Enumerates the fields named in const__18 first, then the extension map's entries.
        /// </summary>
        public override IEnumerator<IMapEntry> __n340d4d2c9f7d68221693fc07()
        {
            return (IEnumerator<IMapEntry>)(object)new RecordEnumerable(this, (IPersistentVector)const__18, (IEnumerator)RT.iter(this.__extmap)).GetEnumerator();

        }

        /// <summary>
        /// Tests :symbol by reference identity, unlike without, which uses set membership. For
        /// :symbol the new instance takes v as its symbol and keeps the extras; for any other key
        /// it keeps the symbol and takes (assoc extmap k v) as its extras. Both keep metadata and
        /// go through the three-value constructor, so both cached hashes start at 0. Example: assoc
        /// :k 1 on {:symbol ?x} gives {:symbol ?x, :k 1}.
        /// </summary>
        public override IPersistentMap assoc(object k, object v)
        {
            object identicalFn = const__10.getRawRoot();
            object key = k;
            object isSymbol = ((IFn)(identicalFn)).invoke(const__0, key);
            return (IPersistentMap)((isSymbol == null || !(!(isSymbol is bool) || (bool)isSymbol)) ? __interop_ctor_17987(typeof(global::datascript.parser.Variable), (object)this.symbol, this.__meta, (object)((IFn)(const__11.getRawRoot())).invoke(this.__extmap, k, v))
                                                                                            : __interop_ctor_17986(typeof(global::datascript.parser.Variable), v, this.__meta, (object)this.__extmap));

        }

        /// <summary>
        /// Call site sf2 builds the :symbol-replacing branch of assoc.
        /// </summary>
        static public DeftypeBase.datascript.parser.Variable17969 __interop_ctor_17986(global::System.Type type, object symbol, object meta, object extmap)
        {
            global::System.Runtime.CompilerServices.CallSite<global::System.Func<global::System.Runtime.CompilerServices.CallSite, global::System.Type, object, object, object, object>> callSite;
            global::System.Runtime.CompilerServices.CallSite<global::System.Func<global::System.Runtime.CompilerServices.CallSite, global::System.Type, object, object, object, object>> callSite2;
            callSite = (callSite2 = __InternalDynamicExpressionInits_17983.sf2);
            return (DeftypeBase.datascript.parser.Variable17969)callSite.Target((global::System.Runtime.CompilerServices.CallSite)callSite2, type, symbol, meta, extmap);
        }

        /// <summary>
        /// Call site sf3 builds the extras-updating branch of assoc.
        /// </summary>
        static public DeftypeBase.datascript.parser.Variable17969 __interop_ctor_17987(global::System.Type type, object symbol, object meta, object extmap)
        {
            global::System.Runtime.CompilerServices.CallSite<global::System.Func<global::System.Runtime.CompilerServices.CallSite, global::System.Type, object, object, object, object>> callSite;
            global::System.Runtime.CompilerServices.CallSite<global::System.Func<global::System.Runtime.CompilerServices.CallSite, global::System.Type, object, object, object, object>> callSite2;
            callSite = (callSite2 = __InternalDynamicExpressionInits_17983.sf3);
            return (DeftypeBase.datascript.parser.Variable17969)callSite.Target((global::System.Runtime.CompilerServices.CallSite)callSite2, type, symbol, meta, extmap);
        }

        /// <summary>
        /// Throws when containsKey reports the key; otherwise the result is the same as assoc.
        /// </summary>
        public override IPersistentMap assocEx(object k, object v)
        {
            if (((global::datascript.parser.Variable)this).containsKey(k))
            {
                throw new Exception("Key already present");
            }
            return (IPersistentMap)((global::datascript.parser.Variable)this).assoc(k, v);

        }

        /// <summary>
        /// For a key other than :symbol the key is dissoc'd from the extras and not-empty turns an
        /// emptied extension map into null, so the result is still a Variable. Removing :symbol
        /// cannot leave a Variable, so all entries are poured into an empty array map, given this
        /// metadata, and :symbol is dissoc'd from that plain map. Example: without :symbol on
        /// {:symbol ?x, :k 1} returns the plain map {:k 1}.
        /// </summary>
        public override IPersistentMap without(object k)
        {
            // contains? on #{:symbol} compares by equality, not identity.
            object contained = ((IFn)(const__12.getRawRoot())).invoke(const__13, k);
            return (IPersistentMap)(((contained == null) || !(!(contained is bool) || (bool)contained)) ? __interop_ctor_17988(typeof(global::datascript.parser.Variable), (object)this.symbol, this.__meta, ((IFn)(const__17.getRawRoot())).invoke(((IFn)(const__14.getRawRoot())).invoke(this.__extmap, k)))
                                                                                     : ((IFn)(const__14.getRawRoot())).invoke(((IFn)(const__15.getRawRoot())).invoke(((IFn)(const__16.getRawRoot())).invoke(PersistentArrayMap.EMPTY, this), this.__meta), k));

        }

        static public DeftypeBase.datascript.parser.Variable17969 __interop_ctor_17988(global::System.Type type, object symbol, object meta, object extmap)
        {
            global::System.Runtime.CompilerServices.CallSite<global::System.Func<global::System.Runtime.CompilerServices.CallSite, global::System.Type, object, object, object, object>> callSite;
            global::System.Runtime.CompilerServices.CallSite<global::System.Func<global::System.Runtime.CompilerServices.CallSite, global::System.Type, object, object, object, object>> callSite2;
            callSite = (callSite2 = __InternalDynamicExpressionInits_17983.sf4);
            return (DeftypeBase.datascript.parser.Variable17969)callSite.Target((global::System.Runtime.CompilerServices.CallSite)callSite2, type, symbol, meta, extmap);
        }

        /// <summary>
        /// Associative-typed counterpart of assoc with the same branching, built through sites sf5
        /// and sf6.
        /// </summary>
        public override Associative __n91bdb72e71ba818ea9b6e136(object k, object v)
        {
            object identicalFn = const__10.getRawRoot();
            object key = k;
            object isSymbol = ((IFn)(identicalFn)).invoke(const__0, key);
            return (Associative)((isSymbol == null || !(!(isSymbol is bool) || (bool)isSymbol)) ? __interop_ctor_17990(typeof(global::datascript.parser.Variable), (object)this.symbol, this.__meta, (object)((IFn)(const__11.getRawRoot())).invoke(this.__extmap, k, v))
                                                                                        : __interop_ctor_17989(typeof(global::datascript.parser.Variable), v, this.__meta, (object)this.__extmap));

        }

        static public DeftypeBase.datascript.parser.Variable17969 __interop_ctor_17989(global::System.Type type, object symbol, object meta, object extmap)
        {
            global::System.Runtime.CompilerServices.CallSite<global::System.Func<global::System.Runtime.CompilerServices.CallSite, global::System.Type, object, object, object, object>> callSite;
            global::System.Runtime.CompilerServices.CallSite<global::System.Func<global::System.Runtime.CompilerServices.CallSite, global::System.Type, object, object, object, object>> callSite2;
            callSite = (callSite2 = __InternalDynamicExpressionInits_17983.sf5);
            return (DeftypeBase.datascript.parser.Variable17969)callSite.Target((global::System.Runtime.CompilerServices.CallSite)callSite2, type, symbol, meta, extmap);
        }

        static public DeftypeBase.datascript.parser.Variable17969 __interop_ctor_17990(global::System.Type type, object symbol, object meta, object extmap)
        {
            global::System.Runtime.CompilerServices.CallSite<global::System.Func<global::System.Runtime.CompilerServices.CallSite, global::System.Type, object, object, object, object>> callSite;
            global::System.Runtime.CompilerServices.CallSite<global::System.Func<global::System.Runtime.CompilerServices.CallSite, global::System.Type, object, object, object, object>> callSite2;
            callSite = (callSite2 = __InternalDynamicExpressionInits_17983.sf6);
            return (DeftypeBase.datascript.parser.Variable17969)callSite.Target((global::System.Runtime.CompilerServices.CallSite)callSite2, type, symbol, meta, extmap);
        }

        /// <summary>
        /// Same count as count(): field plus extension entries.
        /// </summary>
        public override int __n143e375b54a12c364671503c()
        {
            return RT.intCast(Numbers.add(1L, (long)RT.count(this.__extmap)));

        }

        /// <summary>
        /// Same imap-cons route as cons, typed as IPersistentCollection.
        /// </summary>
        public override IPersistentCollection __n63652787d44f2f4dfe36c090(object entry)
        {
            return (IPersistentCollection)((IFn)(const__8)).invoke(this, entry);

        }

        /// <summary>
        /// Same count as count(): field plus extension entries.
        /// </summary>
        public override int __n95c1fc031f3a645cd146716e()
        {
            return RT.intCast(Numbers.add(1L, (long)RT.count(this.__extmap)));

        }

        /// <summary>
        /// Delegates to count(), so the .NET Count also includes the :symbol entry.
        /// </summary>
        public override int get_Count()
        {
            return ((global::datascript.parser.Variable)this).count();

        }

        /// <summary>
        /// Reports true for fixed size, read-only and synchronized, matching an instance that is
        /// never changed in place.
        /// </summary>
        public override bool get_IsFixedSize()
        {
            return RT.booleanCast((object)true);

        }

        public override bool get_IsReadOnly()
        {
            return RT.booleanCast((object)true);

        }

        public override bool get_IsSynchronized()
        {
            return RT.booleanCast((object)true);

        }

        /// <summary>
        /// A missing key yields null through valAt rather than an exception.
        /// </summary>
        public override object get_Item(object key)
        {
            return (object)((global::datascript.parser.Variable)this).valAt(key);

        }

        /// <summary>
        /// In-place changes are refused; callers must use assoc or without for a new instance.
        /// </summary>
        public override void set_Item(object key, object val)
        {
            throw new NotSupportedException();

        }

        public override void Remove(object key)
        {
            throw new NotSupportedException();

        }

        /// <summary>
        /// Turns the keys into a Clojure set; the same conversion in get_Values collapses equal
        /// values, so Values can hold fewer items than Count.
        /// </summary>
        public override ICollection get_Keys()
        {
            return (ICollection)((IFn)(const__2.getRawRoot())).invoke(((IFn)(const__4.getRawRoot())).invoke(this));

        }

        /// <summary>
        /// The instance itself serves as the lock object.
        /// </summary>
        public override object get_SyncRoot()
        {
            return (object)this;

        }

        public override ICollection get_Values()
        {
            return (ICollection)((IFn)(const__2.getRawRoot())).invoke(((IFn)(const__3.getRawRoot())).invoke(this));

        }

        public override void Add(object key, object val)
        {
            throw new NotSupportedException();

        }

        public override void Clear()
        {
            throw new NotSupportedException();

        }

        /// <summary>
        /// Delegates to containsKey, so it tests keys, not entries.
        /// </summary>
        public override bool Contains(object key)
        {
            return (bool)((global::datascript.parser.Variable)this).containsKey(key);

        }

        /// <summary>
        /// Throws InvalidOperationException, unlike the mutators, which throw
        /// NotSupportedException.
        /// </summary>
        public override void CopyTo(Array array, int index)
        {
            throw new InvalidOperationException();

        }

        /// <summary>
        /// Wraps this map in an ImmutableDictionaryEnumerator for IDictionary callers.
        /// </summary>
        public override IDictionaryEnumerator __n963379ade8952e488784a616()
        {
            return new clojure.lang.Runtime.ImmutableDictionaryEnumerator(this);

        }

        /// <summary>
        /// Same order as the generic enumerator: the field list in const__1, then the extension
        /// entries.
        /// </summary>
        public override IEnumerator __n6444e0aa272a36d38da71428()
        {
            return (IEnumerator)new RecordEnumerable(this, (IPersistentVector)const__1, (IEnumerator)RT.iter(this.__extmap)).GetEnumerator();

        }

        /// <summary>
        /// Reports false for every arity.
        /// </summary>
        public override bool HasArity(int n)
        {
            return false;

        }
    }
}
