/*
 * Represents a record with three fixed fields, source, variable and pattern, that acts both as a
 * persistent Clojure map and as a read-only IDictionary, with any other keys held in an extension
 * map. Lookups route the three field keywords to their fields and send every other key to the
 * extension map. Assoc and without return new instances built through dynamic call sites and leave
 * this one unchanged. _collect_vars, _collect and _postwalk visit source, variable and pattern
 * through Clojure vars resolved in the static constructor, while _find_vars looks only at
 * variable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

using clojure.lang;
using Tuple = clojure.lang.Tuple;
namespace datascript.parser {
    [Serializable]
    public partial class Pull :DeftypeBase.datascript.parser.Pull18787
        , clojure.lang.IObj, clojure.lang.IPersistentMap, clojure.lang.Associative, ITraversable, clojure.lang.ILookup, clojure.lang.IPersistentCollection, clojure.lang.IRecord, clojure.lang.IHashEq, clojure.lang.IKeywordLookup, clojure.lang.Counted
        , IFindVars{
        /// <summary>
        /// Resolves keywords and vars once for the type. The field keywords are interned, which
        /// lets valAt, getLookupThunk and assoc match them by reference. Each var is read with
        /// getRawRoot at the moment of the call, so a later change to a var's root is picked up.
        /// </summary>
        static Pull(){
            const__0 = ((clojure.lang.Keyword)(RT.keyword(null, "source")));
            const__1 = ((clojure.lang.Keyword)(RT.keyword(null, "variable")));
            const__2 = ((clojure.lang.Keyword)(RT.keyword(null, "pattern")));
            // Ordered field keys given to RecordEnumerable by the non-generic enumerator;
            // const__20 below is an equal tuple used by the generic one.
            const__3 = ((clojure.lang.AFn)(Tuple.create(RT.keyword(null, "source"), RT.keyword(null, "variable"), RT.keyword(null, "pattern"))));
            const__4 = ((clojure.lang.Var)(RT.var("clojure.core", "set")));
            const__5 = ((clojure.lang.Var)(RT.var("clojure.core", "vals")));
            const__6 = ((clojure.lang.Var)(RT.var("clojure.core", "keys")));
            const__7 = ((clojure.lang.Var)(RT.var("clojure.core", "+")));
            const__8 = ((object)(3));
            const__9 = ((clojure.lang.Var)(RT.var("clojure.core", "count")));
            const__10 = ((clojure.lang.Var)(RT.var("clojure.core", "imap-cons")));
            const__11 = ((object)(3));
            const__12 = ((clojure.lang.Var)(RT.var("clojure.core", "identical?")));
            const__13 = ((clojure.lang.Var)(RT.var("clojure.core", "assoc")));
            const__14 = ((clojure.lang.Var)(RT.var("clojure.core", "contains?")));
            // Membership set that without uses to tell a field key from an extension key.
            const__15 = ((clojure.lang.AFn)(PersistentHashSet.create(RT.keyword(null, "variable"), RT.keyword(null, "source"), RT.keyword(null, "pattern"))));
            const__16 = ((clojure.lang.Var)(RT.var("clojure.core", "dissoc")));
            const__17 = ((clojure.lang.Var)(RT.var("clojure.core", "with-meta")));
            const__18 = ((clojure.lang.Var)(RT.var("clojure.core", "into")));
            const__19 = ((clojure.lang.Var)(RT.var("clojure.core", "not-empty")));
            const__20 = ((clojure.lang.AFn)(Tuple.create(RT.keyword(null, "source"), RT.keyword(null, "variable"), RT.keyword(null, "pattern"))));
            const__21 = ((clojure.lang.Var)(RT.var("clojure.core", "seq")));
            const__22 = ((clojure.lang.Var)(RT.var("clojure.core", "concat")));
            const__23 = ((clojure.lang.Var)(RT.var("clojure.core", "not")));
            const__24 = ((clojure.lang.Var)(RT.var("clojure.core", "boolean")));
            const__25 = ((clojure.lang.Var)(RT.var("clojure.core", "class")));
            const__26 = ((clojure.lang.Var)(RT.var("clojure.core", "=")));
            const__27 = ((clojure.lang.Var)(RT.var("clojure.core", "str")));
            const__28 = ((object)(3));
            const__29 = ((clojure.lang.Var)(RT.var("clojure.core", "get")));
            const__30 = ((clojure.lang.Var)(RT.var("clojure.core", "zero?")));
            const__31 = ((clojure.lang.Var)(RT.var("clojure.core", "int")));
            const__32 = ((clojure.lang.Var)(RT.var("clojure.core", "bit-xor")));
            const__33 = ((object)(1576636650));
            const__34 = ((clojure.lang.Var)(RT.var("datascript.parser", "postwalk")));
            const__35 = ((clojure.lang.Var)(RT.var("clojure.core", "meta")));
            const__36 = ((clojure.lang.Var)(RT.var("datascript.parser", "collect")));
            const__37 = ((clojure.lang.Var)(RT.var("datascript.parser", "collect-vars-acc")));
            const__38 = ((clojure.lang.Var)(RT.var("datascript.parser", "-find-vars")));
        }
        /// <summary>
        /// Full constructor; passes every value, including the given hash values, straight to the
        /// base class.
        /// </summary>
        public Pull(object source ,object variable ,object pattern ,object meta ,object extmap ,int hash ,int hasheq)
            : base(source ,variable ,pattern ,meta ,extmap ,hash ,hasheq){
        }
        /// <summary>
        /// Builds a record with no metadata, no extension map and both hash values at 0.
        /// </summary>
        public Pull(object source ,object variable ,object pattern)
            : this(source ,variable ,pattern ,null ,null ,0 ,0){
        }
        /// <summary>
        /// Keeps the given metadata and extension map with both hash values at 0.
        /// </summary>
        public Pull(object source ,object variable ,object pattern ,object meta ,object extmap)
            : this(source ,variable ,pattern ,meta ,extmap ,0 ,0){
        }
        /// <summary>
        /// Field names as unqualified symbols, in the same source, variable, pattern order that seq
        /// and the enumerators use.
        /// </summary>
        public static clojure.lang.IPersistentVector getBasis(){
            return Tuple.create(Symbol.intern(null, "source"), Symbol.intern(null, "variable"), Symbol.intern(null, "pattern"));
        }
        /// <summary>
        /// Splits a map into the three field values and the leftover entries. Each field key is
        /// read and then removed, and a missing key gives null. What remains becomes the extension
        /// map, and seqOrElse turns an empty remainder into null. Example: {:source s, :variable v,
        /// :pattern p, :x 1} gives fields s, v, p and extension map {:x 1}, while {:source s} gives
        /// null variable and pattern and no extension map.
        /// </summary>
        public static datascript.parser.Pull create(clojure.lang.IPersistentMap map){
            clojure.lang.Keyword key;
            object source = map.valAt((key = clojure.lang.Keyword.intern("source")), null);
            map = map.without(key);
            object variable = map.valAt((key = clojure.lang.Keyword.intern("variable")), null);
            map = map.without(key);
            object pattern = map.valAt((key = clojure.lang.Keyword.intern("pattern")), null);
            map = map.without(key);
            return new Pull(source, variable, pattern, null, RT.seqOrElse(map), ((int)(0)), ((int)(0)));
        }
        public override object _find_vars() {
            object element = this.variable;
            // Compares against the last class that took the var path. If the variable's class
            // differs and it implements IFindVars, the call goes straight to its own _find_vars.
            // Otherwise the class is remembered and the -find-vars var handles it, so later calls
            // with that class skip the interface test.
            if (!object.ReferenceEquals(Util.classOf(element), __cached_class__0)) {
                if (element is IFindVars) {
                    return ((IFindVars)(element))._find_vars();
                }
                __cached_class__0 = Util.classOf(element);
            }
            return ((clojure.lang.IFn)(const__38.getRawRoot())).invoke(element);
        }
        /// <summary>
        /// Threads acc through collect-vars-acc three times, source first, then variable, then
        /// pattern. Each call's result becomes the next call's accumulator, so this is the order in
        /// which vars are accumulated.
        /// </summary>
        public override object _collect_vars(object acc) {
            return ((clojure.lang.IFn)(const__37.getRawRoot())).invoke(((clojure.lang.IFn)(const__37.getRawRoot())).invoke(((clojure.lang.IFn)(const__37.getRawRoot())).invoke(acc, this.source), this.variable), pattern);
        }
        /// <summary>
        /// Same threading as _collect_vars but through collect with pred: the innermost call
        /// handles source, so the fields are visited source, variable, pattern.
        /// </summary>
        public override object _collect(object pred, object acc) {
            return ((clojure.lang.IFn)(const__36.getRawRoot())).invoke(pred, pattern, ((clojure.lang.IFn)(const__36.getRawRoot())).invoke(pred, variable, ((clojure.lang.IFn)(const__36.getRawRoot())).invoke(pred, source, acc)));
        }
        /// <summary>
        /// Walks each field with f and builds a new Pull from the three results; this record is
        /// left as it was.
        /// </summary>
        public override object _postwalk(object f) {
            object node = __interop_ctor_18814(typeof(datascript.parser.Pull), ((clojure.lang.IFn)(const__34.getRawRoot())).invoke(this.source, f), ((clojure.lang.IFn)(const__34.getRawRoot())).invoke(this.variable, f), ((clojure.lang.IFn)(const__34.getRawRoot())).invoke(this.pattern, f));
            object nodeMeta = ((clojure.lang.IFn)(const__35.getRawRoot())).invoke(this);
            // Clojure truthiness: only null and false count as false. Metadata is copied onto the
            // new node only when present; otherwise the node is returned as built.
            if (nodeMeta != null && (!(nodeMeta is bool) || ((bool)nodeMeta))){
                return ((clojure.lang.IFn)(const__17.getRawRoot())).invoke(node, nodeMeta);
            }
            return node;
        }
        /// <summary>
        /// Constructs through a cached dynamic call site from the runtime type and three field
        /// values, and casts the result to the base type.
        /// </summary>
        public static DeftypeBase.datascript.parser.Pull18787 __interop_ctor_18814(System.Type type ,object source ,object variable ,object pattern){
            System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite,Type,object,object,object,object>> site = __InternalDynamicExpressionInits_18813.sf0;
            return ((DeftypeBase.datascript.parser.Pull18787)(site.Target(site ,type ,source ,variable ,pattern)));
        }
        /// <summary>
        /// Equality as a map, compared entry by entry through mapEquals.
        /// </summary>
        public override bool Equals(object obj) {
            return APersistentMap.mapEquals(this, obj);
        }
        public override clojure.lang.IPersistentMap meta() {
            return ((clojure.lang.IPersistentMap)(this.__meta));
        }
        /// <summary>
        /// Returns a new record with the same fields, extension map and stored hash values, with
        /// only the metadata replaced.
        /// </summary>
        public override clojure.lang.IObj withMeta(clojure.lang.IPersistentMap meta) {
            return ((clojure.lang.IObj)(__interop_ctor_18815(typeof(datascript.parser.Pull), source, variable, pattern, meta, this.__extmap, this.__hash, this.__hasheq)));
        }
        public static DeftypeBase.datascript.parser.Pull18787 __interop_ctor_18815(System.Type type ,object source ,object variable ,object pattern ,object meta ,object extmap ,int hash ,int hasheq){
            System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite,Type,object,object,object,object,object,int,int,object>> site = __InternalDynamicExpressionInits_18813.sf1;
            return ((DeftypeBase.datascript.parser.Pull18787)(site.Target(site ,type ,source ,variable ,pattern ,meta ,extmap ,hash ,hasheq)));
        }
        public override object valAt(object key) {
            return this.valAt(key, null);
        }
        /// <summary>
        /// The key's hash, shifted right one bit and masked to 0-3, picks the single field keyword
        /// worth testing, and a reference comparison confirms the match. Bucket 0, a failed
        /// comparison, or a non-field key all fall through to the extension map, where notFound
        /// applies.
        /// </summary>
        public override object valAt(object key ,object notFound) {
            switch ((Util.hash(key) >> 1 & 3)) {
                case 1 :
                    if (object.ReferenceEquals(key, const__2)) {
                        return this.pattern;
                    }
                    break;
                case 2 :
                    if (object.ReferenceEquals(key, const__0)) {
                        return this.source;
                    }
                    break;
                case 3 :
                    if (object.ReferenceEquals(key, const__1)) {
                        return this.variable;
                    }
                    break;
            }
            return RT.get(this.__extmap, key, notFound);
        }
        /// <summary>
        /// Uses the same hash bucketing as valAt. It returns a thunk bound to this record's class
        /// for a field keyword, and null for any other key, including keys held in the extension
        /// map.
        /// </summary>
        public override clojure.lang.ILookupThunk getLookupThunk(clojure.lang.Keyword key) {
            object recordClass = ((clojure.lang.IFn)(const__25.getRawRoot())).invoke(this);
            switch ((Util.hash(key) >> 1 & 3)) {
                case 1 :
                    if (object.ReferenceEquals(key, const__2)) {
                        return ((clojure.lang.ILookupThunk)(new PatternLookupThunk(((clojure.lang.IPersistentMap)(null)), recordClass)));
                    }
                    break;
                case 2 :
                    if (object.ReferenceEquals(key, const__0)) {
                        return ((clojure.lang.ILookupThunk)(new SourceLookupThunk(((clojure.lang.IPersistentMap)(null)), recordClass)));
                    }
                    break;
                case 3 :
                    if (object.ReferenceEquals(key, const__1)) {
                        return ((clojure.lang.ILookupThunk)(new VariableLookupThunk(((clojure.lang.IPersistentMap)(null)), recordClass)));
                    }
                    break;
            }
            return ((clojure.lang.ILookupThunk)(null));
        }
        /// <summary>
        /// Three fixed fields plus the extension map's size: one extra key gives 4, and a null
        /// extension map counts as 0.
        /// </summary>
        public override int count() {
            return RT.intCast(Numbers.add(((long)(3)), ((long)(RT.count(this.__extmap)))));
        }
        public override clojure.lang.IPersistentCollection empty() {
            // Throws InvalidOperationException naming the type instead of returning an empty
            // instance.
            throw ((Exception)(new System.InvalidOperationException(((string)(((clojure.lang.IFn)(const__27.getRawRoot())).invoke("Can't create empty: ", "datascript.parser.Pull"))))));
        }
        /// <summary>
        /// Delegates to clojure.core imap-cons with this record and the entry, invoking the var
        /// object itself.
        /// </summary>
        public override clojure.lang.IPersistentMap cons(object entry) {
            return ((clojure.lang.IPersistentMap)(((clojure.lang.IFn)(const__10)).invoke(this, entry)));
        }
        /// <summary>
        /// Passes this record as the notFound sentinel, so a key mapped to null still yields an
        /// entry while a missing key yields null.
        /// </summary>
        public override clojure.lang.IMapEntry entryAt(object key) {
            object value = this.valAt(key, this);
            return ((clojure.lang.IMapEntry)(!(Util.identical(this, value))?(clojure.lang.MapEntry.create(key, value)):(null)));
        }
        /// <summary>
        /// The three field entries come first, in source, variable, pattern order, followed by the
        /// extension map's entries. Because those three entries are always present, the sequence is
        /// never empty.
        /// </summary>
        public override clojure.lang.ISeq seq() {
            return ((clojure.lang.ISeq)(((clojure.lang.IFn)(const__21.getRawRoot())).invoke(((clojure.lang.IFn)(const__22.getRawRoot())).invoke(Tuple.create(clojure.lang.MapEntry.create(((object)(clojure.lang.Keyword)(const__0 )), this.source), clojure.lang.MapEntry.create(((object)(clojure.lang.Keyword)(const__1 )), this.variable), clojure.lang.MapEntry.create(((object)(clojure.lang.Keyword)(const__2 )), this.pattern)), this.__extmap))));
        }
        /// <summary>
        /// Generic enumerator over the field keys in const__20, followed by an iterator over the
        /// extension map.
        /// </summary>
        public override IEnumerator<clojure.lang.IMapEntry> __n340d4d2c9f7d68221693fc07() {
            return ((IEnumerator<clojure.lang.IMapEntry>)(((IEnumerable<object>)(new RecordEnumerable(this, ((clojure.lang.IPersistentVector)(const__20)), ((IEnumerator)(RT.iter(this.__extmap)))))).GetEnumerator()));
        }
        /// <summary>
        /// A field key replaces only that field and keeps the metadata and extension map, while any
        /// other key is associated into the extension map. Keys are compared with identical?, so
        /// only the interned keywords match a field. Example: assoc :pattern p2 changes pattern,
        /// and assoc :x 1 leaves the fields alone and adds :x to the extension map.
        /// </summary>
        public override clojure.lang.IPersistentMap assoc(object key ,object val) {
            clojure.lang.IFn identical = ((clojure.lang.IFn)(const__12.getRawRoot()));
            object result;
            object test = identical.invoke(const__0, key);
            if (test != null && (!(test is bool) || ((bool)test)) ){
                result = __interop_ctor_18816(typeof(datascript.parser.Pull), val, this.variable, this.pattern, this.__meta, this.__extmap);
            }
            else if ((test = identical.invoke(const__1, key)) != null && (!(test is bool) || ((bool)test)) ){
                result = __interop_ctor_18817(typeof(datascript.parser.Pull), this.source, val, this.pattern, this.__meta, this.__extmap);
            }
            else if ((test = identical.invoke(const__2, key)) != null && (!(test is bool) || ((bool)test)) ){
                result = __interop_ctor_18818(typeof(datascript.parser.Pull), this.source, this.variable, val, this.__meta, this.__extmap);
            }
            else {
                result = __interop_ctor_18819(typeof(datascript.parser.Pull), this.source, this.variable, this.pattern, this.__meta, ((clojure.lang.IFn)(const__13.getRawRoot())).invoke(this.__extmap, key, val));
            }
            return ((clojure.lang.IPersistentMap)(result));
        }
        public static DeftypeBase.datascript.parser.Pull18787 __interop_ctor_18816(System.Type type ,object source ,object variable ,object pattern ,object meta ,object extmap){
            System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite,Type,object,object,object,object,object,object>> site = __InternalDynamicExpressionInits_18813.sf2;
            return ((DeftypeBase.datascript.parser.Pull18787)(site.Target(site ,type ,source ,variable ,pattern ,meta ,extmap)));
        }
        public static DeftypeBase.datascript.parser.Pull18787 __interop_ctor_18817(System.Type type ,object source ,object variable ,object pattern ,object meta ,object extmap){
            System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite,Type,object,object,object,object,object,object>> site = __InternalDynamicExpressionInits_18813.sf3;
            return ((DeftypeBase.datascript.parser.Pull18787)(site.Target(site ,type ,source ,variable ,pattern ,meta ,extmap)));
        }
        public static DeftypeBase.datascript.parser.Pull18787 __interop_ctor_18818(System.Type type ,object source ,object variable ,object pattern ,object meta ,object extmap){
            System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite,Type,object,object,object,object,object,object>> site = __InternalDynamicExpressionInits_18813.sf4;
            return ((DeftypeBase.datascript.parser.Pull18787)(site.Target(site ,type ,source ,variable ,pattern ,meta ,extmap)));
        }
        public static DeftypeBase.datascript.parser.Pull18787 __interop_ctor_18819(System.Type type ,object source ,object variable ,object pattern ,object meta ,object extmap){
            System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite,Type,object,object,object,object,object,object>> site = __InternalDynamicExpressionInits_18813.sf5;
            return ((DeftypeBase.datascript.parser.Pull18787)(site.Target(site ,type ,source ,variable ,pattern ,meta ,extmap)));
        }
        /// <summary>
        /// Throws when containsKey reports the key; otherwise the result is the same as assoc.
        /// </summary>
        public override clojure.lang.IPersistentMap assocEx(object key ,object val) {
            if (this.containsKey(key)) {
                throw ((Exception)(new System.Exception(((string)("Key already present")))));
            }

            return this.assoc(key, val);
        }
        /// <summary>
        /// Removing a field key drops the record shape: this record is poured into an empty array
        /// map, given this metadata, and the key is dissociated, so the result is a plain map.
        /// Removing any other key yields a new Pull with that key dropped from the extension map,
        /// and not-empty turns an emptied extension map into null. Example: without :pattern gives
        /// a plain map, while without :x on extension {:x 1} gives a Pull with no extension map.
        /// </summary>
        public override clojure.lang.IPersistentMap without(object key) {
            object present = ((clojure.lang.IFn)(const__14.getRawRoot())).invoke(const__15, key);
            return ((clojure.lang.IPersistentMap)(((present == (null) || (present is bool) && !((bool)present )) ? ((object)(__interop_ctor_18820(typeof(datascript.parser.Pull), this.source, this.variable, this.pattern, this.__meta, ((clojure.lang.IFn)(const__19.getRawRoot())).invoke(((clojure.lang.IFn)(const__16.getRawRoot())).invoke(this.__extmap, key))))) : ((clojure.lang.IFn)(const__16.getRawRoot())).invoke(((clojure.lang.IFn)(const__17.getRawRoot())).invoke(((clojure.lang.IFn)(const__18.getRawRoot())).invoke(PersistentArrayMap.EMPTY, this), this.__meta), key))));
        }
        public static DeftypeBase.datascript.parser.Pull18787 __interop_ctor_18820(System.Type type ,object source ,object variable ,object pattern ,object meta ,object extmap){
            System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite,Type,object,object,object,object,object,object>> site = __InternalDynamicExpressionInits_18813.sf6;
            return ((DeftypeBase.datascript.parser.Pull18787)(site.Target(site ,type ,source ,variable ,pattern ,meta ,extmap)));
        }
        /// <summary>
        /// Associative-typed counterpart of assoc with the same branch rules; each branch uses its
        /// own construction helper.
        /// </summary>
        public override clojure.lang.Associative __n91bdb72e71ba818ea9b6e136(object key ,object val) {
            clojure.lang.IFn identical = ((clojure.lang.IFn)(const__12.getRawRoot()));
            object result;
            object test = identical.invoke(const__0, key);
            if (test != null && (!(test is bool) || ((bool)test)) ){
                result = __interop_ctor_18821(typeof(datascript.parser.Pull), val, this.variable, this.pattern, this.__meta, this.__extmap);
            }
            else if ((test = identical.invoke(const__1, key)) != null && (!(test is bool) || ((bool)test)) ){
                result = __interop_ctor_18822(typeof(datascript.parser.Pull), this.source, val, this.pattern, this.__meta, this.__extmap);
            }
            else if ((test = identical.invoke(const__2, key)) != null && (!(test is bool) || ((bool)test)) ){
                result = __interop_ctor_18823(typeof(datascript.parser.Pull), this.source, this.variable, val, this.__meta, this.__extmap);
            }
            else {
                result = __interop_ctor_18824(typeof(datascript.parser.Pull), this.source, this.variable, this.pattern, this.__meta, ((clojure.lang.IFn)(const__13.getRawRoot())).invoke(this.__extmap, key, val));
            }
            return ((clojure.lang.Associative)(result));
        }
        public static DeftypeBase.datascript.parser.Pull18787 __interop_ctor_18821(System.Type type ,object source ,object variable ,object pattern ,object meta ,object extmap){
            System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite,Type,object,object,object,object,object,object>> site = __InternalDynamicExpressionInits_18813.sf7;
            return ((DeftypeBase.datascript.parser.Pull18787)(site.Target(site ,type ,source ,variable ,pattern ,meta ,extmap)));
        }
        public static DeftypeBase.datascript.parser.Pull18787 __interop_ctor_18822(System.Type type ,object source ,object variable ,object pattern ,object meta ,object extmap){
            System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite,Type,object,object,object,object,object,object>> site = __InternalDynamicExpressionInits_18813.sf8;
            return ((DeftypeBase.datascript.parser.Pull18787)(site.Target(site ,type ,source ,variable ,pattern ,meta ,extmap)));
        }
        public static DeftypeBase.datascript.parser.Pull18787 __interop_ctor_18823(System.Type type ,object source ,object variable ,object pattern ,object meta ,object extmap){
            System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite,Type,object,object,object,object,object,object>> site = __InternalDynamicExpressionInits_18813.sf9;
            return ((DeftypeBase.datascript.parser.Pull18787)(site.Target(site ,type ,source ,variable ,pattern ,meta ,extmap)));
        }
        public static DeftypeBase.datascript.parser.Pull18787 __interop_ctor_18824(System.Type type ,object source ,object variable ,object pattern ,object meta ,object extmap){
            System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite,Type,object,object,object,object,object,object>> site = __InternalDynamicExpressionInits_18813.sf10;
            return ((DeftypeBase.datascript.parser.Pull18787)(site.Target(site ,type ,source ,variable ,pattern ,meta ,extmap)));
        }
        /// <summary>
        /// Same result as count(): 3 plus the extension map's size.
        /// </summary>
        public override int __n143e375b54a12c364671503c() {
            return RT.intCast(Numbers.add(((long)(3)), ((long)(RT.count(this.__extmap)))));
        }
        /// <summary>
        /// Collection-typed cons following the same imap-cons path as cons.
        /// </summary>
        public override clojure.lang.IPersistentCollection __n63652787d44f2f4dfe36c090(object entry) {
            return ((clojure.lang.IPersistentCollection)(((clojure.lang.IFn)(const__10)).invoke(this, entry)));
        }
        /// <summary>
        /// Again 3 plus the extension map's size, matching count().
        /// </summary>
        public override int __n95c1fc031f3a645cd146716e() {
            return RT.intCast(Numbers.add(((long)(3)), ((long)(RT.count(this.__extmap)))));
        }
        /// <summary>
        /// IDictionary view: Count reads count(), the dictionary reports itself fixed-size and
        /// read-only, and every mutator below throws.
        /// </summary>
        public override int get_Count() {
            return this.count();
        }

        public override bool get_IsFixedSize() {
            return RT.booleanCast((bool)((bool)(true)));
        }

        public override bool get_IsReadOnly() {
            return RT.booleanCast((bool)((bool)(true)));
        }

        /// <summary>
        /// Reports itself as synchronized, and SyncRoot is the record itself.
        /// </summary>
        public override bool get_IsSynchronized() {
            return RT.booleanCast((bool)((bool)(true)));
        }

        /// <summary>
        /// The indexer reads through valAt, so a missing key gives null instead of throwing.
        /// </summary>
        public override object get_Item(object key) {
            return this.valAt(key);
        }

        public override void set_Item(object key ,object value) {
            throw ((Exception)(new System.NotSupportedException()));
        }

        public override void Remove(object key) {
            throw ((Exception)(new System.NotSupportedException()));
        }

        /// <summary>
        /// Keys are returned as a Clojure set built from keys.
        /// </summary>
        public override ICollection get_Keys() {
            return ((ICollection)(((clojure.lang.IFn)(const__4.getRawRoot())).invoke(((clojure.lang.IFn)(const__6.getRawRoot())).invoke(this))));
        }

        public override object get_SyncRoot() {
            return (this);
        }

        /// <summary>
        /// Values are gathered into a set, so equal values appear once; if source and variable hold
        /// the same value, Values has one entry fewer than Count.
        /// </summary>
        public override ICollection get_Values() {
            return ((ICollection)(((clojure.lang.IFn)(const__4.getRawRoot())).invoke(((clojure.lang.IFn)(const__5.getRawRoot())).invoke(this))));
        }

        public override void Add(object key ,object value) {
            throw ((Exception)(new System.NotSupportedException()));
        }

        public override void Clear() {
            throw ((Exception)(new System.NotSupportedException()));
        }

        public override bool Contains(object key) {
            return this.containsKey(key);
        }

        /// <summary>
        /// Copying to an array throws InvalidOperationException, whereas the mutators above throw
        /// NotSupportedException.
        /// </summary>
        public override void CopyTo(System.Array array ,int index) {
            throw ((Exception)(new System.InvalidOperationException()));
        }

        /// <summary>
        /// Dictionary enumerator over this record's entries, using the runtime's immutable
        /// dictionary enumerator.
        /// </summary>
        public override IDictionaryEnumerator __n963379ade8952e488784a616() {
            return ((IDictionaryEnumerator)(new clojure.lang.Runtime.ImmutableDictionaryEnumerator(this)));
        }

        /// <summary>
        /// Non-generic enumerator that yields the field keys from const__3 first, then the
        /// extension map.
        /// </summary>
        public override IEnumerator __n6444e0aa272a36d38da71428() {
            return ((IEnumerator)(((IEnumerable<object>)(new RecordEnumerable(this, ((clojure.lang.IPersistentVector)(const__3)), ((IEnumerator)(RT.iter(this.__extmap)))))).GetEnumerator()));
        }

        /// <summary>
        /// Reports false for every arity.
        /// </summary>
        public override bool HasArity(int arity) {
            return false;
        }
    }
}
