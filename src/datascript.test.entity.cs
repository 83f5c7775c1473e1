/*
 * Three zero-argument test functions each check the :children value of one entity against an
 * expected value and report the outcome through clojure.test's do-report. Each instance holds a
 * lookup function in Lookup. invoke calls it with a fixed id, reads :children from the result
 * through a per-class keyword lookup site, and compares that with a set of other looked-up
 * entities, or with nil in the last class. The comparison runs as (apply = (list actual
 * expected)), and a pass, fail or error map carrying a quoted form of the assertion goes to
 * do-report. The classes share no state; each keeps its own static lookup thunk, which invoke may
 * replace.
 */
using System;
using System.Collections.Generic;
using clojure.lang;

[Serializable]
public class ChildrenOfOneTest : AFunction {
    protected internal static Var ListVar;
    protected internal static Keyword ChildrenKeyword;
    protected internal static object ParentId;
    protected internal static object ChildId;
    protected internal static Var ApplyVar;
    protected internal static Var EqualsVar;
    protected internal static Var DoReportVar;
    protected internal static Keyword TypeKeyword;
    protected internal static Keyword PassKeyword;
    protected internal static Keyword ExpectedKeyword;
    protected internal static object ExpectedForm;
    protected internal static Keyword ActualKeyword;
    protected internal static Var ConsVar;
    protected internal static Keyword MessageKeyword;
    protected internal static Keyword FailKeyword;
    protected internal static AFn NotSymbol;
    protected internal static AFn EqualsSymbol;
    protected internal static Keyword ErrorKeyword;
    protected internal static KeywordLookupSite ChildrenSite;
    /// <summary>
    /// Current thunk for reading :children. It starts as the site itself and is overwritten with
    /// whatever fault returns, so all instances of this class share the thunk installed last.
    /// </summary>
    protected internal static ILookupThunk ChildrenThunk;

    static ChildrenOfOneTest() {
        ListVar = RT.var("clojure.core", "list");
        ChildrenKeyword = RT.keyword(null, "children");
        ParentId = 1L;
        ChildId = 10L;
        ApplyVar = RT.var("clojure.core", "apply");
        EqualsVar = RT.var("clojure.core", "=");
        DoReportVar = RT.var("clojure.test", "do-report");
        TypeKeyword = RT.keyword(null, "type");
        PassKeyword = RT.keyword(null, "pass");
        ExpectedKeyword = RT.keyword(null, "expected");
        // Quoted form (= (:children (e 1)) #{(e 10)}) with source position metadata on each list.
        // It is only sent as :expected in every report and is never evaluated.
        ExpectedForm = ((IObj) PersistentList.create(new List<object> { Symbol.intern(null, "="), ((IObj)PersistentList.create(new List<object> { RT.keyword(null, "children"), ((IObj)PersistentList.create(new List<object> { Symbol.intern(null, "e"), 1L })).withMeta((IPersistentMap)RT.map(RT.keyword(null, "line"), 56, RT.keyword(null, "column"), 24, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 56, RT.keyword(null, "start-column"), 24, RT.keyword(null, "end-line"), 56, RT.keyword(null, "end-column"), 28))) })).withMeta((IPersistentMap)RT.map(RT.keyword(null, "line"), 56, RT.keyword(null, "column"), 13, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 56, RT.keyword(null, "start-column"), 13, RT.keyword(null, "end-line"), 56, RT.keyword(null, "end-column"), 29))), PersistentHashSet.create(new object[] { ((IObj)PersistentList.create(new List<object> { Symbol.intern(null, "e"), 10L })).withMeta((IPersistentMap)RT.map(RT.keyword(null, "line"), 56, RT.keyword(null, "column"), 35, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 56, RT.keyword(null, "start-column"), 35, RT.keyword(null, "end-line"), 56, RT.keyword(null, "end-column"), 40))) }) })).withMeta((IPersistentMap)RT.map(RT.keyword(null, "line"), 56, RT.keyword(null, "column"), 10, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 56, RT.keyword(null, "start-column"), 10, RT.keyword(null, "end-line"), 56, RT.keyword(null, "end-column"), 42)));
        ActualKeyword = RT.keyword(null, "actual");
        ConsVar = RT.var("clojure.core", "cons");
        MessageKeyword = RT.keyword(null, "message");
        FailKeyword = RT.keyword(null, "fail");
        NotSymbol = (AFn) Symbol.intern(null, "not");
        EqualsSymbol = (AFn) Symbol.intern(null, "=");
        ErrorKeyword = RT.keyword(null, "error");
        // Both fields start as the same object. invoke treats a get that hands back the thunk
        // itself as a miss that needs fault.
        ChildrenThunk = ChildrenSite = new KeywordLookupSite(RT.keyword(null, "children"));
    }

    /// <summary>
    /// Lookup is not checked here. If it cannot be cast to IFn, the cast fails inside invoke's try
    /// and is reported as an error rather than thrown.
    /// </summary>
    public ChildrenOfOneTest(object lookup){
        this.Lookup = lookup;
    }
    public override object invoke(){
        object result;
        try {
            IFn list = (IFn) ListVar.getRawRoot();
            object args;
            // Kept in a local so the identity test below compares against the thunk that actually
            // did the get, even if ChildrenThunk is replaced in between.
            ILookupThunk thunk = ChildrenThunk;
            object parent = ((IFn)Lookup).invoke(ParentId);
            object children = thunk.get(parent);
            // If get returned the thunk itself, fault builds a thunk for this target, stores it in
            // ChildrenThunk for later calls and reads again; otherwise the value is used directly.
            // args ends up as a two-item list such as (children #{child}), where the set holds the
            // value Lookup returns for id 10.
            args = list.invoke((object) thunk == children ? (object) (ChildrenThunk = ((ILookupSite) ChildrenSite).fault(parent)).get(parent) : children, RT.set(new object[] { ((IFn)Lookup).invoke(ChildId) }));
            // Equivalent to (= children expectedSet). It yields true only when the :children value
            // equals the one-element set.
            object equal = ((IFn)ApplyVar.getRawRoot()).invoke(EqualsVar.getRawRoot(), args);
            // Clojure truthiness: only null and boolean false count as failure, so any other
            // result takes the pass branch.
            if (equal != null && (!(equal is bool) || (bool)equal)) {
                ((IFn)DoReportVar.getRawRoot()).invoke(RT.mapUniqueKeys(new object[]{TypeKeyword, PassKeyword, ExpectedKeyword, ExpectedForm, ActualKeyword, ((IFn)ConsVar.getRawRoot()).invoke(EqualsVar.getRawRoot(), args), MessageKeyword, null}));
            } else {
                ((IFn) DoReportVar.getRawRoot()).invoke(RT.mapUniqueKeys(new object[]{TypeKeyword, FailKeyword, ExpectedKeyword, ExpectedForm, ActualKeyword, ((IFn)ListVar.getRawRoot()).invoke(NotSymbol, ((IFn)ConsVar.getRawRoot()).invoke(EqualsSymbol, args)), MessageKeyword, null}));
            }
            // The comparison result is returned whichever report was sent, and do-report's return
            // value is ignored here.
            result = equal;
        } catch (Exception ex){
            // Catches any exception from the lookup, the cast, the comparison or the pass/fail
            // do-report call. It reports the exception as :actual under :error, and result becomes
            // whatever do-report returns, not a boolean.
            result = ((IFn) DoReportVar.getRawRoot()).invoke(RT.mapUniqueKeys(new object[]{TypeKeyword, ErrorKeyword, ExpectedKeyword, ExpectedForm, ActualKeyword, ex, MessageKeyword, null}));
        }
        return result;
    }
    /// <summary>
    /// Only the zero-argument call is accepted, matching the single invoke override.
    /// </summary>
    public override bool HasArity(int arity) {
        if (arity != 0) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Lookup function supplied at construction and called once per entity id on each invoke.
    /// </summary>
    public object Lookup;
}
[Serializable]
public class ChildrenOfTenTest : AFunction {
    protected internal static Var ListVar;
    protected internal static Keyword ChildrenKeyword;
    protected internal static object ParentId;
    protected internal static object FirstChildId;
    protected internal static object SecondChildId;
    protected internal static Var ApplyVar;
    protected internal static Var EqualsVar;
    protected internal static Var DoReportVar;
    protected internal static Keyword TypeKeyword;
    protected internal static Keyword PassKeyword;
    protected internal static Keyword ExpectedKeyword;
    protected internal static object ExpectedForm;
    protected internal static Keyword ActualKeyword;
    protected internal static Var ConsVar;
    protected internal static Keyword MessageKeyword;
    protected internal static Keyword FailKeyword;
    protected internal static AFn NotSymbol;
    protected internal static AFn EqualsSymbol;
    protected internal static Keyword ErrorKeyword;
    protected internal static KeywordLookupSite ChildrenSite;
    protected internal static ILookupThunk ChildrenThunk;

    static ChildrenOfTenTest() {
        ListVar = RT.var("clojure.core", "list");
        ChildrenKeyword = RT.keyword(null, "children");
        // Entity whose :children are read; the next two ids are looked up to build the expected
        // set.
        ParentId = 10L;
        FirstChildId = 100L;
        SecondChildId = 101L;
        ApplyVar = RT.var("clojure.core", "apply");
        EqualsVar = RT.var("clojure.core", "=");
        DoReportVar = RT.var("clojure.test", "do-report");
        TypeKeyword = RT.keyword(null, "type");
        PassKeyword = RT.keyword(null, "pass");
        ExpectedKeyword = RT.keyword(null, "expected");
        // Quoted form (= (:children (e 10)) #{(e 100) (e 101)}) with position metadata. It is used
        // only as :expected.
        ExpectedForm = ((IObj) PersistentList.create(new List<object> { Symbol.intern(null, "="), ((IObj)PersistentList.create(new List<object> { RT.keyword(null, "children"), ((IObj)PersistentList.create(new List<object> { Symbol.intern(null, "e"), 10L })).withMeta((IPersistentMap)RT.map(RT.keyword(null, "line"), 57, RT.keyword(null, "column"), 24, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 57, RT.keyword(null, "start-column"), 24, RT.keyword(null, "end-line"), 57, RT.keyword(null, "end-column"), 29))) })).withMeta((IPersistentMap)RT.map(RT.keyword(null, "line"), 57, RT.keyword(null, "column"), 13, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 57, RT.keyword(null, "start-column"), 13, RT.keyword(null, "end-line"), 57, RT.keyword(null, "end-column"), 30))), PersistentHashSet.create(new object[] { ((IObj)PersistentList.create(new List<object> { Symbol.intern(null, "e"), 100L })).withMeta((IPersistentMap)RT.map(RT.keyword(null, "line"), 57, RT.keyword(null, "column"), 35, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 57, RT.keyword(null, "start-column"), 35, RT.keyword(null, "end-line"), 57, RT.keyword(null, "end-column"), 41))), ((IObj)PersistentList.create(new List<object> { Symbol.intern(null, "e"), 101L })).withMeta((IPersistentMap)RT.map(RT.keyword(null, "line"), 57, RT.keyword(null, "column"), 43, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 57, RT.keyword(null, "start-column"), 43, RT.keyword(null, "end-line"), 57, RT.keyword(null, "end-column"), 49))) }) })).withMeta((IPersistentMap)RT.map(RT.keyword(null, "line"), 57, RT.keyword(null, "column"), 10, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 57, RT.keyword(null, "start-column"), 10, RT.keyword(null, "end-line"), 57, RT.keyword(null, "end-column"), 51)));
        ActualKeyword = RT.keyword(null, "actual");
        ConsVar = RT.var("clojure.core", "cons");
        MessageKeyword = RT.keyword(null, "message");
        FailKeyword = RT.keyword(null, "fail");
        NotSymbol = (AFn) Symbol.intern(null, "not");
        EqualsSymbol = (AFn) Symbol.intern(null, "=");
        ErrorKeyword = RT.keyword(null, "error");
        ChildrenThunk = ChildrenSite = new KeywordLookupSite(RT.keyword(null, "children"));
    }

    public ChildrenOfTenTest(object lookup){
        this.Lookup = lookup;
    }
    public override object invoke(){
        object result;
        try {
            IFn list = (IFn) ListVar.getRawRoot();
            object args;
            // Local copy for the same identity test as in the class above.
            ILookupThunk thunk = ChildrenThunk;
            object parent = ((IFn)Lookup).invoke(ParentId);
            object children = thunk.get(parent);
            // The expected set holds the values returned for ids 100 and 101. If both calls return
            // equal values, the set collapses to one element, so the check would then pass only
            // with a single child.
            args = list.invoke((object) thunk == children ? (object) (ChildrenThunk = ((ILookupSite) ChildrenSite).fault(parent)).get(parent) : children, RT.set(new object[] { ((IFn)Lookup).invoke(FirstChildId), ((IFn)Lookup).invoke(SecondChildId) }));
            // True only when :children equals that set. Order does not matter, but the element
            // count must match.
            object equal = ((IFn)ApplyVar.getRawRoot()).invoke(EqualsVar.getRawRoot(), args);
            // null or false means fail; anything else passes.
            if (equal != null && (!(equal is bool) || (bool)equal)) {
                ((IFn)DoReportVar.getRawRoot()).invoke(RT.mapUniqueKeys(new object[]{TypeKeyword, PassKeyword, ExpectedKeyword, ExpectedForm, ActualKeyword, ((IFn)ConsVar.getRawRoot()).invoke(EqualsVar.getRawRoot(), args), MessageKeyword, null}));
            } else {
                ((IFn) DoReportVar.getRawRoot()).invoke(RT.mapUniqueKeys(new object[]{TypeKeyword, FailKeyword, ExpectedKeyword, ExpectedForm, ActualKeyword, ((IFn)ListVar.getRawRoot()).invoke(NotSymbol, ((IFn)ConsVar.getRawRoot()).invoke(EqualsSymbol, args)), MessageKeyword, null}));
            }
            result = equal;
        } catch (Exception ex){
            // The error report replaces the boolean as the return value, as in the class above.
            result = ((IFn) DoReportVar.getRawRoot()).invoke(RT.mapUniqueKeys(new object[]{TypeKeyword, ErrorKeyword, ExpectedKeyword, ExpectedForm, ActualKeyword, ex, MessageKeyword, null}));
        }
        return result;
    }
    /// <summary>
    /// Rejects every arity except zero.
    /// </summary>
    public override bool HasArity(int arity) {
        if (arity != 0) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Called three times per invoke: once for the parent and once for each expected child.
    /// </summary>
    public object Lookup;
}
[Serializable]
public class ChildrenOfHundredTest : AFunction {
    protected internal static Var ListVar;
    protected internal static Keyword ChildrenKeyword;
    protected internal static object EntityId;
    protected internal static Var ApplyVar;
    protected internal static Var EqualsVar;
    protected internal static Var DoReportVar;
    protected internal static Keyword TypeKeyword;
    protected internal static Keyword PassKeyword;
    protected internal static Keyword ExpectedKeyword;
    protected internal static object ExpectedForm;
    protected internal static Keyword ActualKeyword;
    protected internal static Var ConsVar;
    protected internal static Keyword MessageKeyword;
    protected internal static Keyword FailKeyword;
    protected internal static AFn NotSymbol;
    protected internal static AFn EqualsSymbol;
    protected internal static Keyword ErrorKeyword;
    protected internal static Var PopThreadBindingsVar;
    protected internal static KeywordLookupSite ChildrenSite;
    protected internal static ILookupThunk ChildrenThunk;

    static ChildrenOfHundredTest() {
        ListVar = RT.var("clojure.core", "list");
        ChildrenKeyword = RT.keyword(null, "children");
        // The only id used. No second entity is looked up because the expected value is nil.
        EntityId = 100L;
        ApplyVar = RT.var("clojure.core", "apply");
        EqualsVar = RT.var("clojure.core", "=");
        DoReportVar = RT.var("clojure.test", "do-report");
        TypeKeyword = RT.keyword(null, "type");
        PassKeyword = RT.keyword(null, "pass");
        ExpectedKeyword = RT.keyword(null, "expected");
        // Quoted form (= (:children (e 100)) nil) with position metadata. Unlike the other
        // classes, the expected value is nil rather than a set.
        ExpectedForm = ((IObj) PersistentList.create(new List<object> { Symbol.intern(null, "="), ((IObj)PersistentList.create(new List<object> { RT.keyword(null, "children"), ((IObj)PersistentList.create(new List<object> { Symbol.intern(null, "e"), 100L })).withMeta((IPersistentMap)RT.map(RT.keyword(null, "line"), 60, RT.keyword(null, "column"), 26, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 60, RT.keyword(null, "start-column"), 26, RT.keyword(null, "end-line"), 60, RT.keyword(null, "end-column"), 32))) })).withMeta((IPersistentMap)RT.map(RT.keyword(null, "line"), 60, RT.keyword(null, "column"), 15, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 60, RT.keyword(null, "start-column"), 15, RT.keyword(null, "end-line"), 60, RT.keyword(null, "end-column"), 33))), null })).withMeta((IPersistentMap)RT.map(RT.keyword(null, "line"), 60, RT.keyword(null, "column"), 12, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 60, RT.keyword(null, "start-column"), 12, RT.keyword(null, "end-line"), 60, RT.keyword(null, "end-column"), 38)));
        ActualKeyword = RT.keyword(null, "actual");
        ConsVar = RT.var("clojure.core", "cons");
        MessageKeyword = RT.keyword(null, "message");
        FailKeyword = RT.keyword(null, "fail");
        NotSymbol = (AFn) Symbol.intern(null, "not");
        EqualsSymbol = (AFn) Symbol.intern(null, "=");
        ErrorKeyword = RT.keyword(null, "error");
        // Used in the finally block to undo the binding frame pushed at the start of invoke.
        PopThreadBindingsVar = RT.var("clojure.core", "pop-thread-bindings");
        ChildrenThunk = ChildrenSite = new KeywordLookupSite(RT.keyword(null, "children"));
    }

    public ChildrenOfHundredTest(object lookup){
        this.Lookup = lookup;
    }
    public override object invoke(){
        object result;
        // An empty binding frame is pushed before the outer try and popped in its finally, so the
        // thread's binding stack is restored after a pass, a fail or an error. The push itself
        // sits outside the try, so if it throws, no pop runs.
        Var.pushThreadBindings(RT.map());
        try {
            try {
                IFn list = (IFn) ListVar.getRawRoot();
                object args;
                // Local copy so the miss test compares against the thunk that performed the get.
                ILookupThunk thunk = ChildrenThunk;
                object entity = ((IFn)Lookup).invoke(EntityId);
                object children = thunk.get(entity);
                // The second list item is null, so args becomes (children nil). The check passes
                // only when the :children lookup yields nil, for example when the entity has no
                // such key.
                args = list.invoke((object) thunk == children ? (object) (ChildrenThunk = ((ILookupSite) ChildrenSite).fault(entity)).get(entity) : children, null);
                // (= children nil) is true only for a nil value; an empty collection is not equal
                // to nil and fails.
                object equal = ((IFn)ApplyVar.getRawRoot()).invoke(EqualsVar.getRawRoot(), args);
                // Same truthiness rule: null or false fails, and any other result passes.
                if (equal != null && (!(equal is bool) || (bool)equal)) {
                    ((IFn)DoReportVar.getRawRoot()).invoke(RT.mapUniqueKeys(new object[]{TypeKeyword, PassKeyword, ExpectedKeyword, ExpectedForm, ActualKeyword, ((IFn)ConsVar.getRawRoot()).invoke(EqualsVar.getRawRoot(), args), MessageKeyword, null}));
                } else {
                    ((IFn) DoReportVar.getRawRoot()).invoke(RT.mapUniqueKeys(new object[]{TypeKeyword, FailKeyword, ExpectedKeyword, ExpectedForm, ActualKeyword, ((IFn)ListVar.getRawRoot()).invoke(NotSymbol, ((IFn)ConsVar.getRawRoot()).invoke(EqualsSymbol, args)), MessageKeyword, null}));
                }
                // Returned after the finally pops the binding frame.
                result = equal;
            } catch (Exception ex){
                // The exception is reported as :error, and the finally still pops the binding
                // frame afterwards, even if this do-report call throws.
                result = ((IFn) DoReportVar.getRawRoot()).invoke(RT.mapUniqueKeys(new object[]{TypeKeyword, ErrorKeyword, ExpectedKeyword, ExpectedForm, ActualKeyword, ex, MessageKeyword, null}));
            }
        } finally {
            ((IFn) PopThreadBindingsVar.getRawRoot()).invoke();
        }
        // Either the comparison result or the value do-report returned for an error.
        return result;
    }
    /// <summary>
    /// Zero arguments only, like the other two classes.
    /// </summary>
    public override bool HasArity(int arity) {
        if (arity != 0) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Called once per invoke, with id 100.
    /// </summary>
    public object Lookup;
}
