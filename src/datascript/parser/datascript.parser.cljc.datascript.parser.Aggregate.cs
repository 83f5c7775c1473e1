/*
 * Aggregate is an immutable record-style map with two fixed fields, fn and args, plus an extension
 * map (__extmap) that holds any other keys. Lookup, count, seq, enumeration, assoc and dissoc all
 * treat the fixed fields and the extension map as one map, with the fixed fields first. Every
 * update returns a new instance through one of the __interop_ctor_ helpers, each backed by a
 * prebuilt dynamic call site. The parser protocol methods (_find_vars, _collect_vars, _collect,
 * _postwalk) hand fn and args to datascript.parser functions, which are resolved once as Vars in
 * the static constructor. The IDictionary mutators throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using clojure.lang;
using DeftypeBase.datascript.parser;
namespace datascript.parser
{
    [Serializable]
    public class Aggregate : Aggregate18725, IObj, IPersistentMap, Associative, ITraversable, ILookup, IPersistentCollection, IRecord, IHashEq, IKeywordLookup, Counted, IFindVars
    {
        /// <summary>
        /// Keywords are interned, so valAt can match this and ArgsKey by reference rather than by
        /// equality.
        /// </summary>
        static readonly Keyword FnKey;

        static readonly Keyword ArgsKey;

        /// <summary>
        /// Key order used by the non-generic enumerator; it holds the same two keys in the same
        /// order as EntryKeys.
        /// </summary>
        static readonly AFn FieldKeys;

        static readonly Var SetVar;

        static readonly Var ValsVar;

        static readonly Var KeysVar;

        static readonly Var ImapConsVar;

        static readonly Var IdenticalVar;

        static readonly Var AssocVar;

        static readonly Var ContainsVar;

        /// <summary>
        /// without checks this set to decide whether the key being removed is a fixed field.
        /// </summary>
        static readonly AFn FieldKeySet;

        static readonly Var DissocVar;

        static readonly Var WithMetaVar;

        static readonly Var IntoVar;

        static readonly Var NotEmptyVar;

        /// <summary>
        /// Key order used by the IMapEntry enumerator, so fn is yielded before args, ahead of any
        /// extension entries.
        /// </summary>
        static readonly AFn EntryKeys;

        static readonly Var SeqVar;

        static readonly Var ConcatVar;

        static readonly Var ClassVar;

        static readonly Var StrVar;

        static readonly Var PostwalkVar;

        static readonly Var MetaVar;

        static readonly Var CollectVar;

        static readonly Var CollectVarsAccVar;

        static readonly Var FindVarsVar;

        static readonly Var LastVar;

        /// <summary>
        /// Shared by all instances: it remembers the class of the last args element most recently
        /// found not to implement IFindVars, so later values of that class skip the interface
        /// check.
        /// </summary>
        static Type cachedFindVarsClass;

        /// <summary>
        /// Each Var is looked up once here, but its root is read with getRawRoot at every call, so
        /// a later change to a Var's root takes effect.
        /// </summary>
        static Aggregate()
        {
            FnKey = RT.keyword(null, "fn");
            ArgsKey = RT.keyword(null, "args");
            FieldKeys = (AFn)clojure.lang.Tuple.create(RT.keyword(null, "fn"), RT.keyword(null, "args"));
            SetVar = RT.var("clojure.core", "set");
            ValsVar = RT.var("clojure.core", "vals");
            KeysVar = RT.var("clojure.core", "keys");
            ImapConsVar = RT.var("clojure.core", "imap-cons");
            IdenticalVar = RT.var("clojure.core", "identical?");
            AssocVar = RT.var("clojure.core", "assoc");
            ContainsVar = RT.var("clojure.core", "contains?");
            FieldKeySet = (AFn)PersistentHashSet.create(new object[] { RT.keyword(null, "args"), RT.keyword(null, "fn") });
            DissocVar = RT.var("clojure.core", "dissoc");
            WithMetaVar = RT.var("clojure.core", "with-meta");
            IntoVar = RT.var("clojure.core", "into");
            NotEmptyVar = RT.var("clojure.core", "not-empty");
            EntryKeys = (AFn)clojure.lang.Tuple.create(RT.keyword(null, "fn"), RT.keyword(null, "args"));
            SeqVar = RT.var("clojure.core", "seq");
            ConcatVar = RT.var("clojure.core", "concat");
            ClassVar = RT.var("clojure.core", "class");
            StrVar = RT.var("clojure.core", "str");
            PostwalkVar = RT.var("datascript.parser", "postwalk");
            MetaVar = RT.var("clojure.core", "meta");
            CollectVar = RT.var("datascript.parser", "collect");
            CollectVarsAccVar = RT.var("datascript.parser", "collect-vars-acc");
            FindVarsVar = RT.var("datascript.parser", "-find-vars");
            LastVar = RT.var("clojure.core", "last");
        }

        public Aggregate(object fn, object args, object meta, object extmap, int hash, int hasheq)
            : base(fn, args, meta, extmap, hash, hasheq)
        {
        }

        public Aggregate(object fn, object args)
            : this(fn, args, null, null, 0, 0)
        {
        }

        public Aggregate(object fn, object args, object meta, object extmap)
            : this(fn, args, meta, extmap, 0, 0)
        {
        }

        /// <summary>
        /// Field symbols in declaration order, fn then args.
        /// </summary>
        public static IPersistentVector getBasis()
        {
            return clojure.lang.Tuple.create(Symbol.intern(null, "fn"), Symbol.intern(null, "args"));
        }

        /// <summary>
        /// Takes fn and args out of the map and keeps the remaining entries as the extension map;
        /// RT.seqOrElse gives null when nothing is left. For example, {:fn f, :args a, :x 1} yields
        /// fn f, args a and extension {:x 1}, while {:fn f, :args a} yields a null extension. A
        /// missing key gives null for that field.
        /// </summary>
        public static Aggregate create(IPersistentMap fields)
        {
            Keyword fnKey = Keyword.intern("fn");
            object fn = ((ILookup)fields).valAt(fnKey, null);
            fields = fields.without(fnKey);
            Keyword argsKey = Keyword.intern("args");
            object args = ((ILookup)fields).valAt(argsKey, null);
            fields = fields.without(argsKey);
            return new Aggregate(fn, args, null, RT.seqOrElse(fields), 0, 0);
        }

        /// <summary>
        /// Finds vars in the last element of args only. If that value's class equals the cached
        /// class, it goes straight to the -find-vars Var. Otherwise an IFindVars value answers for
        /// itself and the cache stays unchanged; any other value has its class cached before
        /// falling through to the Var.
        /// </summary>
        public override object _find_vars()
        {
            object lastArg = ((IFn)LastVar.getRawRoot()).invoke(args);
            if (Util.classOf(lastArg) != cachedFindVarsClass)
            {
                if (lastArg is IFindVars)
                    return ((IFindVars)lastArg)._find_vars();
                cachedFindVarsClass = Util.classOf(lastArg);
            }
            return ((IFn)FindVarsVar.getRawRoot()).invoke(lastArg);
        }

        /// <summary>
        /// Gathers vars from fn first and then from args, passing the accumulator through both
        /// calls.
        /// </summary>
        public override object _collect_vars(object acc)
        {
            return ((IFn)CollectVarsAccVar.getRawRoot()).invoke(((IFn)CollectVarsAccVar.getRawRoot()).invoke(acc, fn), args);
        }

        /// <summary>
        /// fn is collected into acc first, and that result becomes the accumulator for args.
        /// </summary>
        public override object _collect(object pred, object acc)
        {
            return ((IFn)CollectVar.getRawRoot()).invoke(pred, args, ((IFn)CollectVar.getRawRoot()).invoke(pred, fn, acc));
        }

        /// <summary>
        /// Builds a new instance from the walked fn and args through the two-argument constructor,
        /// so the extension map and cached hashes are not carried over. Metadata is reattached only
        /// when it is neither nil nor false.
        /// </summary>
        public override object _postwalk(object f)
        {
            object walked = __interop_ctor_18746(typeof(Aggregate), ((IFn)PostwalkVar.getRawRoot()).invoke(fn, f), ((IFn)PostwalkVar.getRawRoot()).invoke(args, f));
            object metadata = ((IFn)MetaVar.getRawRoot()).invoke(this);
            return metadata == null || metadata is bool && !(bool)metadata ? walked : ((IFn)WithMetaVar.getRawRoot()).invoke(walked, metadata);
        }

        /// <summary>
        /// Constructs the given type from fn and args through the first prebuilt call site; the
        /// other __interop_ctor_ helpers work the same way with their own sites and argument lists.
        /// </summary>
        public static Aggregate18725 __interop_ctor_18746(Type type, object fn, object args)
        {
            CallSite<Func<CallSite, Type, object, object, object>> site = __InternalDynamicExpressionInits_18745.sf0;
            return (Aggregate18725)site.Target(site, type, fn, args);
        }

        /// <summary>
        /// Compares as a map, so the fixed fields and the extension entries both count.
        /// </summary>
        public override bool Equals(object other)
        {
            return clojure.lang.APersistentMap.mapEquals((IPersistentMap)this, other);
        }

        public override IPersistentMap meta()
        {
            return (IPersistentMap)__meta;
        }

        public override IObj withMeta(IPersistentMap newMeta)
        {
            // Only the metadata changes; fields, extension map and both cached hashes are kept.
            return (IObj)__interop_ctor_18747(typeof(Aggregate), fn, args, newMeta, __extmap, __hash, __hasheq);
        }

        public static Aggregate18725 __interop_ctor_18747(Type type, object fn, object args, object meta, object extmap, int hash, int hasheq)
        {
            CallSite<Func<CallSite, Type, object, object, object, object, int, int, object>> site = __InternalDynamicExpressionInits_18745.sf1;
            return (Aggregate18725)site.Target(site, type, fn, args, meta, extmap, hash, hasheq);
        }

        public override object valAt(object key)
        {
            return ((Aggregate18725)this).valAt(key, null);
        }

        /// <summary>
        /// Bit 2 of the key's hash picks which fixed key to test, so each lookup makes at most one
        /// reference comparison. A key that fails the test, such as an uninterned equal key or any
        /// extension key, is looked up in __extmap with notFound as the default.
        /// </summary>
        public override object valAt(object key, object notFound)
        {
            switch ((Util.hash(key) >> 2) & 1)
            {
                case 0:
                    if (key == ArgsKey)
                        return args;
                    break;
                case 1:
                    if (key == FnKey)
                        return fn;
                    break;
            }
            return RT.get(__extmap, key, notFound);
        }

        /// <summary>
        /// Uses the same hash-bit dispatch as valAt and binds the thunk to this record's class. Any
        /// key other than :fn or :args gives null.
        /// </summary>
        public override ILookupThunk getLookupThunk(Keyword key)
        {
            object recordClass = ((IFn)ClassVar.getRawRoot()).invoke(this);
            object lookupKey = key;
            switch ((Util.hash(lookupKey) >> 2) & 1)
            {
                case 0:
                    if (lookupKey == ArgsKey)
                        return new ArgsLookupThunk(null, recordClass);
                    break;
                case 1:
                    if (lookupKey == FnKey)
                        return new FnLookupThunk(null, recordClass);
                    break;
            }
            return null;
        }

        /// <summary>
        /// Two fixed fields plus the extension entries; with extension {:x 1} the count is 3, and
        /// with a null extension RT.count gives 0, so the count is 2.
        /// </summary>
        public override int count()
        {
            return RT.intCast(Numbers.add((long)2, (long)RT.count(__extmap)));
        }

        /// <summary>
        /// A record always holds its two fields, so no empty instance exists and this throws.
        /// </summary>
        public override IPersistentCollection empty()
        {
            throw new InvalidOperationException((string)((IFn)StrVar.getRawRoot()).invoke("Can't create empty: ", "datascript.parser.Aggregate"));
        }

        public override IPersistentMap cons(object entry)
        {
            return (IPersistentMap)ImapConsVar.invoke(this, entry);
        }

        /// <summary>
        /// The record itself is passed as the not-found value; getting it back means the key is
        /// absent, so null is returned instead of an entry.
        /// </summary>
        public override IMapEntry entryAt(object key)
        {
            object value = ((Aggregate18725)this).valAt(key, this);
            return (IMapEntry)(!RT.booleanCast(Util.identical(this, value)) ? MapEntry.create(key, value) : null);
        }

        /// <summary>
        /// Entries come in the order fn, args, then the extension entries; the result is never
        /// empty because both fixed entries are always present.
        /// </summary>
        public override ISeq seq()
        {
            return (ISeq)((IFn)SeqVar.getRawRoot()).invoke(((IFn)ConcatVar.getRawRoot()).invoke(clojure.lang.Tuple.create(MapEntry.create(FnKey, fn), MapEntry.create(ArgsKey, args)), __extmap));
        }

        public override IEnumerator<IMapEntry> __n340d4d2c9f7d68221693fc07()
        {
            return (IEnumerator<IMapEntry>)(IEnumerator<object>)new RecordEnumerable(this, (IPersistentVector)EntryKeys, RT.iter(__extmap)).GetEnumerator();
        }

        /// <summary>
        /// A key identical to :fn or :args replaces that field, keeping metadata and the extension
        /// map. Any other key is assoc'd into the extension map, and a null extension becomes a new
        /// map. The chosen constructors take no hash arguments, so the new instance starts with
        /// both cached hashes at 0.
        /// </summary>
        public override IPersistentMap assoc(object key, object val)
        {
            IFn identical = (IFn)IdenticalVar.getRawRoot();
            return (IPersistentMap)(RT.booleanCast(identical.invoke(FnKey, key)) ? __interop_ctor_18748(typeof(Aggregate), val, args, __meta, __extmap) : RT.booleanCast(identical.invoke(ArgsKey, key)) ? __interop_ctor_18749(typeof(Aggregate), fn, val, __meta, __extmap) : __interop_ctor_18750(typeof(Aggregate), fn, args, __meta, ((IFn)AssocVar.getRawRoot()).invoke(__extmap, key, val)));
        }

        public static Aggregate18725 __interop_ctor_18748(Type type, object fn, object args, object meta, object extmap)
        {
            CallSite<Func<CallSite, Type, object, object, object, object, object>> site = __InternalDynamicExpressionInits_18745.sf2;
            return (Aggregate18725)site.Target(site, type, fn, args, meta, extmap);
        }

        public static Aggregate18725 __interop_ctor_18749(Type type, object fn, object args, object meta, object extmap)
        {
            CallSite<Func<CallSite, Type, object, object, object, object, object>> site = __InternalDynamicExpressionInits_18745.sf3;
            return (Aggregate18725)site.Target(site, type, fn, args, meta, extmap);
        }

        public static Aggregate18725 __interop_ctor_18750(Type type, object fn, object args, object meta, object extmap)
        {
            CallSite<Func<CallSite, Type, object, object, object, object, object>> site = __InternalDynamicExpressionInits_18745.sf4;
            return (Aggregate18725)site.Target(site, type, fn, args, meta, extmap);
        }

        /// <summary>
        /// fn and args are always present, so assocEx with :fn or :args always throws, as does any
        /// key already in the extension map.
        /// </summary>
        public override IPersistentMap assocEx(object key, object val)
        {
            if (((Aggregate18725)this).containsKey(key))
                throw new Exception("Key already present");
            return (IPersistentMap)((Aggregate18725)this).assoc(key, val);
        }

        /// <summary>
        /// Removing :fn or :args copies all entries into a plain PersistentArrayMap with this
        /// metadata and dissocs from that, so the result is no longer an Aggregate. Any other key
        /// is removed from the extension map only, and not-empty turns an emptied extension into
        /// null.
        /// </summary>
        public override IPersistentMap without(object key)
        {
            object isField = ((IFn)ContainsVar.getRawRoot()).invoke(FieldKeySet, key);
            return (IPersistentMap)(RT.booleanCast(isField) ? ((IFn)DissocVar.getRawRoot()).invoke(((IFn)WithMetaVar.getRawRoot()).invoke(((IFn)IntoVar.getRawRoot()).invoke(PersistentArrayMap.EMPTY, this), __meta), key) : (object)__interop_ctor_18751(typeof(Aggregate), fn, args, __meta, ((IFn)NotEmptyVar.getRawRoot()).invoke(((IFn)DissocVar.getRawRoot()).invoke(__extmap, key))));
        }

        public static Aggregate18725 __interop_ctor_18751(Type type, object fn, object args, object meta, object extmap)
        {
            CallSite<Func<CallSite, Type, object, object, object, object, object>> site = __InternalDynamicExpressionInits_18745.sf5;
            return (Aggregate18725)site.Target(site, type, fn, args, meta, extmap);
        }

        /// <summary>
        /// Uses the same three-way choice as assoc, typed as Associative.
        /// </summary>
        public override Associative __n91bdb72e71ba818ea9b6e136(object key, object val)
        {
            IFn identical = (IFn)IdenticalVar.getRawRoot();
            return (Associative)(RT.booleanCast(identical.invoke(FnKey, key)) ? __interop_ctor_18752(typeof(Aggregate), val, args, __meta, __extmap) : RT.booleanCast(identical.invoke(ArgsKey, key)) ? __interop_ctor_18753(typeof(Aggregate), fn, val, __meta, __extmap) : __interop_ctor_18754(typeof(Aggregate), fn, args, __meta, ((IFn)AssocVar.getRawRoot()).invoke(__extmap, key, val)));
        }

        public static Aggregate18725 __interop_ctor_18752(Type type, object fn, object args, object meta, object extmap)
        {
            CallSite<Func<CallSite, Type, object, object, object, object, object>> site = __InternalDynamicExpressionInits_18745.sf6;
            return (Aggregate18725)site.Target(site, type, fn, args, meta, extmap);
        }

        public static Aggregate18725 __interop_ctor_18753(Type type, object fn, object args, object meta, object extmap)
        {
            CallSite<Func<CallSite, Type, object, object, object, object, object>> site = __InternalDynamicExpressionInits_18745.sf7;
            return (Aggregate18725)site.Target(site, type, fn, args, meta, extmap);
        }

        public static Aggregate18725 __interop_ctor_18754(Type type, object fn, object args, object meta, object extmap)
        {
            CallSite<Func<CallSite, Type, object, object, object, object, object>> site = __InternalDynamicExpressionInits_18745.sf8;
            return (Aggregate18725)site.Target(site, type, fn, args, meta, extmap);
        }

        /// <summary>
        /// Same count formula as count: 2 plus the extension size.
        /// </summary>
        public override int __n143e375b54a12c364671503c()
        {
            return RT.intCast(Numbers.add((long)2, (long)RT.count(__extmap)));
        }

        /// <summary>
        /// Adds an entry through imap-cons, like cons.
        /// </summary>
        public override IPersistentCollection __n63652787d44f2f4dfe36c090(object entry)
        {
            return (IPersistentCollection)ImapConsVar.invoke(this, entry);
        }

        /// <summary>
        /// Same count formula as count.
        /// </summary>
        public override int __n95c1fc031f3a645cd146716e()
        {
            return RT.intCast(Numbers.add((long)2, (long)RT.count(__extmap)));
        }

        public override int get_Count()
        {
            return ((Aggregate18725)this).count();
        }

        /// <summary>
        /// These three flags all return true; the mutating IDictionary members below throw.
        /// </summary>
        public override bool get_IsFixedSize()
        {
            return RT.booleanCast(true);
        }

        public override bool get_IsReadOnly()
        {
            return RT.booleanCast(true);
        }

        public override bool get_IsSynchronized()
        {
            return RT.booleanCast(true);
        }

        public override object get_Item(object key)
        {
            return ((Aggregate18725)this).valAt(key);
        }

        public override void set_Item(object key, object value)
        {
            throw new NotSupportedException();
        }

        public override void Remove(object key)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns a set built from the map's keys.
        /// </summary>
        public override ICollection get_Keys()
        {
            return (ICollection)((IFn)SetVar.getRawRoot()).invoke(((IFn)KeysVar.getRawRoot()).invoke(this));
        }

        public override object get_SyncRoot()
        {
            return this;
        }

        /// <summary>
        /// Values go into a set, so equal values collapse; if fn and args are equal and there is no
        /// extension, the collection has one element.
        /// </summary>
        public override ICollection get_Values()
        {
            return (ICollection)((IFn)SetVar.getRawRoot()).invoke(((IFn)ValsVar.getRawRoot()).invoke(this));
        }

        public override void Add(object key, object value)
        {
            throw new NotSupportedException();
        }

        public override void Clear()
        {
            throw new NotSupportedException();
        }

        public override bool Contains(object key)
        {
            return ((Aggregate18725)this).containsKey(key);
        }

        /// <summary>
        /// Copying to an array is not supported and always throws.
        /// </summary>
        public override void CopyTo(Array array, int index)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Dictionary enumerator over this record's entries.
        /// </summary>
        public override IDictionaryEnumerator __n963379ade8952e488784a616()
        {
            return (IDictionaryEnumerator)new clojure.lang.Runtime.ImmutableDictionaryEnumerator(this);
        }

        /// <summary>
        /// Enumerates fn and args in FieldKeys order, then the extension entries.
        /// </summary>
        public override IEnumerator __n6444e0aa272a36d38da71428()
        {
            return (IEnumerator)(IEnumerator<object>)new RecordEnumerable(this, (IPersistentVector)FieldKeys, RT.iter(__extmap)).GetEnumerator();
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
