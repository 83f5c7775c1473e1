/*
 * Five zero-argument Clojure functions each check one property of a captured entity value e and
 * report the outcome through clojure.test's do-report. Each constructor stores e. Each invoke
 * builds a two-element list of actual and expected values, applies clojure.core = to it, and sends
 * a :pass, :fail or :error map whose :expected is the quoted source form. Keyword lookups on e go
 * through a static lookup thunk that every instance of that class shares, and that thunk can be
 * replaced on a miss. invoke returns the equality result, or do-report's return value if anything
 * in the try block throws.
 */
using System;
using clojure.lang;

/// <summary>
/// Asserts that the :age entry of the captured entity equals 19, the form (= (:age e) 19).
/// </summary>
[Serializable]
public class AgeValueTest : AFunction
{
    #region Constants

    public static readonly Var const__0_list = RT.var("clojure.core","list");

    public static readonly Keyword const__1_age = RT.keyword(default(string), "age");

    /// <summary>
    /// Boxed long 19. It is the expected value and becomes the second argument to = through the
    /// list built in invoke.
    /// </summary>
    public static readonly object const__2_age_value = 19L;

    public static readonly Var const__3_apply = RT.var("clojure.core","apply");

    public static readonly Var const__4_clojure_core_eq = RT.var("clojure.core","=");

    /// <summary>
    /// Read with getRawRoot at each report, so the Var's current root value is used and any
    /// thread-local binding of do-report is ignored.
    /// </summary>
    public static readonly Var const__5_do_report = RT.var("clojure.test","do-report");

    public static readonly Keyword const__6_type = RT.keyword(default(string), "type");

    public static readonly Keyword const__7_pass = RT.keyword(default(string), "pass");

    public static readonly Keyword const__8_expected = RT.keyword(default(string), "expected");

    /// <summary>
    /// Quoted form (= (:age e) 19), with source position metadata on the outer and inner lists.
    /// Every report sends it unchanged as :expected, so test output can show the asserted
    /// expression.
    /// </summary>
    public static readonly object const__9 = ((IObj)(PersistentList.create(new object [] {Symbol.intern(null, "="), ((IObj)(PersistentList.create(new object [] {RT.keyword(null, "age"), Symbol.intern(null, "e")}))).withMeta(((IPersistentMap)(RT.map(RT.keyword(null, "line"), 25, RT.keyword(null, "column"), 13, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 25, RT.keyword(null, "start-column"), 13, RT.keyword(null, "end-line"), 25, RT.keyword(null, "end-column"), 21))))), 19L}))).withMeta(((IPersistentMap)(RT.map(RT.keyword(null, "line"), 25, RT.keyword(null, "column"), 10, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 25, RT.keyword(null, "start-column"), 10, RT.keyword(null, "end-line"), 25, RT.keyword(null, "end-column"), 25)))));

    public static readonly Keyword const__10_actual = RT.keyword(default(string), "actual");

    public static readonly Var const__11_cons = RT.var("clojure.core","cons");

    public static readonly Keyword const__12_message = RT.keyword(default(string), "message");

    public static readonly Keyword const__13_fail = RT.keyword(default(string), "fail");

    /// <summary>
    /// The symbol not, not the function. It is used only to build the readable (not (= ...)) form
    /// in a failure report.
    /// </summary>
    public static readonly AFn const__14_not = (Symbol.intern(null, "not")) as AFn;

    /// <summary>
    /// The symbol =, as opposed to the Var in const__4_clojure_core_eq whose function does the
    /// comparison. Only the failure :actual form uses it.
    /// </summary>
    public static readonly AFn const__15_clojure_core_eq = (Symbol.intern(null, "=")) as AFn;

    public static readonly Keyword const__16_error = RT.keyword(default(string), "error");

    [NonSerialized]
    public static KeywordLookupSite __site__0__ = new clojure.lang.KeywordLookupSite(RT.keyword(null, "age"));

    [NonSerialized]
    public static ILookupThunk __thunk__0__ = __site__0__;

    #endregion

    /// <summary>
    /// The entity under test. The constructor sets it and each invoke reads it.
    /// </summary>
    public object AgeSubject;

    /// <summary>
    /// Captures e so the assertion can run later with no arguments.
    /// </summary>
    public AgeValueTest(object e)
    {
        this.AgeSubject = e;
    }

    public override object invoke()
    {
        object result;
        try
        {
            // list builds (actual expected). The same list is used for the comparison and for the
            // :actual form in the report.
            IFn f = (IFn)const__0_list.getRawRoot();
            object values;
            ILookupThunk lookupThunk = AgeValueTest.__thunk__0__;
            object o = this.AgeSubject;
            // A thunk returns itself when it cannot answer for this object, and the identity check
            // on the next line uses that to choose the fault path.
            object v = lookupThunk.get(o);
            // On a miss, the site's fault produces a new thunk, which is stored back into the
            // static field and then queried. Otherwise v is used directly. Example: e with :age 19
            // gives values = (19 19).
            values = f.invoke((v == lookupThunk ? (AgeValueTest.__thunk__0__ = ((ILookupSite)AgeValueTest.__site__0__).fault(o)).get(o) : v), const__2_age_value);
            // apply spreads the list into (= actual expected). If e has no :age, the lookup yields
            // nil and (= nil 19) is false.
            object equal = ((IFn)const__3_apply.getRawRoot()).invoke(const__4_clojure_core_eq.getRawRoot(), values);
            // Clojure truthiness: only null and boolean false select the failure branch. On pass,
            // :actual is the = function object consed onto values, e.g. (= 19 19) with a function
            // in front. On fail, :actual is the symbol form (not (= 20 19)) for an age of 20.
            if (equal != null && !(equal is bool b && !b))
                ((IFn)const__5_do_report.getRawRoot()).invoke(RT.mapUniqueKeys(const__6_type, const__7_pass, const__8_expected, const__9, const__10_actual, ((IFn)const__11_cons.getRawRoot()).invoke(const__4_clojure_core_eq.getRawRoot(), values), const__12_message, (object)null));
            else
                ((IFn)const__5_do_report.getRawRoot()).invoke(RT.mapUniqueKeys(const__6_type, const__13_fail, const__8_expected, const__9, const__10_actual, ((IFn)const__0_list.getRawRoot()).invoke(const__14_not, ((IFn)const__11_cons.getRawRoot()).invoke(const__15_clojure_core_eq, values)), const__12_message, (object)null));
            // The raw equality result is returned, not do-report's result, so a caller sees
            // whether the check held.
            result = equal;
        }
        catch (Exception ex)
        {
            // Any exception from the lookup, the comparison or the pass/fail report lands here.
            // The exception becomes :actual, and do-report's own return value replaces the
            // equality result.
            result = ((IFn)const__5_do_report.getRawRoot()).invoke(RT.mapUniqueKeys(const__6_type, const__16_error, const__8_expected, const__9, const__10_actual, ex, const__12_message, (object)null));
        }

        return result;
    }

    /// <summary>
    /// Only a call with no arguments is accepted, which matches the single invoke override.
    /// </summary>
    public override bool HasArity(int arity)
    {
        return arity == 0;
    }
}

/// <summary>
/// Asserts that the :aka entry of the captured entity equals the set of "X" and "Y".
/// </summary>
[Serializable]
public class AkaSetTest : AFunction
{
    #region Constants

    public static readonly Var const__0_list = RT.var("clojure.core", "list");

    public static readonly Keyword const__1_aka = RT.keyword(default(string), "aka");

    /// <summary>
    /// Expected set. Set equality ignores insertion order, so any set holding exactly "X" and "Y"
    /// matches, while a vector of the same strings does not.
    /// </summary>
    public static readonly AFn const__2 = (clojure.lang.PersistentHashSet.create(new object[] {"Y", "X"})) as AFn;

    public static readonly Var const__3_apply = RT.var("clojure.core", "apply");

    public static readonly Var const__4_clojure_core_eq = RT.var("clojure.core", "=");

    public static readonly Var const__5_do_report = RT.var("clojure.test", "do-report");

    public static readonly Keyword const__6_type = RT.keyword(default(string), "type");

    public static readonly Keyword const__7_pass = RT.keyword(default(string), "pass");

    public static readonly Keyword const__8_expected = RT.keyword(default(string), "expected");

    /// <summary>
    /// Quoted form (= (:aka e) #{...}) with position metadata, sent as :expected in every report.
    /// </summary>
    public static readonly object const__9 = ((IObj) (PersistentList.create(new object[]
                                          {
                                              Symbol.intern(null, "="),
                                              ((IObj) (PersistentList.create(new object[]
                                                                    {
                                                                        RT.keyword(null, "aka"),
                                                                        Symbol.intern(null, "e")
                                                                    }))).withMeta(
                                                  ((IPersistentMap)
                                                      (RT.map(RT.keyword(null, "line"), 26, RT.keyword(null, "column"), 13, RT.keyword(null, "source-span"),
                                                              RT.map(RT.keyword(null, "start-line"),
                                                                     26,
                                                                     RT.keyword(null, "start-column"),
                                                                     13,
                                                                     RT.keyword(null, "end-line"),
                                                                     26,
                                                                     RT.keyword(null, "end-column"),
                                                                     21))))),
                                              PersistentHashSet.create(new object[] {"Y", "X"})
                                          }))).withMeta(
                                              ((IPersistentMap)
                                                  (RT.map(RT.keyword(null, "line"), 26, RT.keyword(null, "column"), 10, RT.keyword(null, "source-span"),
                                                          RT.map(RT.keyword(null, "start-line"),
                                                                 26,
                                                                 RT.keyword(null, "start-column"),
                                                                 10,
                                                                 RT.keyword(null, "end-line"),
                                                                 26,
                                                                 RT.keyword(null, "end-column"),
                                                                 33)))));

    public static readonly Keyword const__10_actual = RT.keyword(default(string), "actual");

    public static readonly Var const__11_cons = RT.var("clojure.core", "cons");

    public static readonly Keyword const__12_message = RT.keyword(default(string), "message");

    public static readonly Keyword const__13_fail = RT.keyword(default(string), "fail");

    public static readonly AFn const__14_not = (Symbol.intern(null, "not")) as AFn;

    public static readonly AFn const__15_clojure_core_eq = (Symbol.intern(null, "=")) as AFn;

    public static readonly Keyword const__16_error = RT.keyword(default(string), "error");

    [NonSerialized]
    public static KeywordLookupSite __site__0__ = new clojure.lang.KeywordLookupSite(RT.keyword(null, "aka"));

    [NonSerialized]
    public static ILookupThunk __thunk__0__ = __site__0__;

    #endregion

    /// <summary>
    /// Entity whose :aka entry is checked. It is set once by the constructor.
    /// </summary>
    public object AkaSubject;

    public AkaSetTest(object e)
    {
        this.AkaSubject = e;
    }

    /// <summary>
    /// Follows the same steps as AgeValueTest.invoke, with :aka as the key and the set as the
    /// expected value.
    /// </summary>
    public override object invoke()
    {
        object result;
        try
        {
            IFn f = (IFn)const__0_list.getRawRoot();
            ILookupThunk lookupThunk = AkaSetTest.__thunk__0__;
            object o = this.AkaSubject;
            // An answer identical to the thunk means a miss, and that routes the lookup through
            // fault.
            object v = lookupThunk.get(o);
            // values becomes (aka-value #{"Y" "X"}). A missing :aka gives (nil #{"Y" "X"}), which
            // compares unequal.
            object values = f.invoke((v == lookupThunk ? (AkaSetTest.__thunk__0__ = ((ILookupSite)AkaSetTest.__site__0__).fault(o)).get(o) : v), const__2);
            object equal = ((IFn)const__3_apply.getRawRoot()).invoke(const__4_clojure_core_eq.getRawRoot(), values);
            // Fails only when = returns null or false. The failure :actual is rebuilt with the
            // symbol = so it reads as a form.
            if (equal != null && !(equal is bool b && !b))
                ((IFn)const__5_do_report.getRawRoot()).invoke(RT.mapUniqueKeys(const__6_type, const__7_pass, const__8_expected, const__9, const__10_actual, ((IFn)const__11_cons.getRawRoot()).invoke(const__4_clojure_core_eq.getRawRoot(), values), const__12_message, (object)null));
            else
                ((IFn)const__5_do_report.getRawRoot()).invoke(RT.mapUniqueKeys(const__6_type, const__13_fail, const__8_expected, const__9, const__10_actual, ((IFn)const__0_list.getRawRoot()).invoke(const__14_not, ((IFn)const__11_cons.getRawRoot()).invoke(const__15_clojure_core_eq, values)), const__12_message, (object)null));
            // Returns the equality result, even though do-report was called for its side effect.
            result = equal;
        }
        catch (Exception ex)
        {
            // An error report replaces the equality result with do-report's return value.
            result = ((IFn)const__5_do_report.getRawRoot()).invoke(RT.mapUniqueKeys(const__6_type, const__16_error, const__8_expected, const__9, const__10_actual, ex, const__12_message, (object)null));
        }

        return result;
    }

    /// <summary>
    /// Zero arguments only.
    /// </summary>
    public override bool HasArity(int arity)
    {
        return arity == 0;
    }
}

/// <summary>
/// Asserts (= true (contains? e :age)). Here the expected value comes first in the compared list.
/// </summary>
[Serializable]
public class HasAgeKeyTest : AFunction
{
    #region Constants

    public static readonly Var const__0_list = RT.var("clojure.core","list");

    public static readonly Var const__1_contains_qmark = RT.var("clojure.core","contains?");

    public static readonly Keyword const__2_age = RT.keyword(default(string), "age");

    public static readonly Var const__3_apply = RT.var("clojure.core","apply");

    public static readonly Var const__4_clojure_core_eq = RT.var("clojure.core","=");

    public static readonly Var const__5_do_report = RT.var("clojure.test","do-report");

    public static readonly Keyword const__6_type = RT.keyword(default(string), "type");

    public static readonly Keyword const__7_pass = RT.keyword(default(string), "pass");

    public static readonly Keyword const__8_expected = RT.keyword(default(string), "expected");

    /// <summary>
    /// Quoted form (= true (contains? e :age)) with position metadata, used as :expected.
    /// </summary>
    public static readonly object const__9 = ((IObj)(PersistentList.create(new object[] {Symbol.intern(null, "="), true, ((IObj)(PersistentList.create(new object[] {Symbol.intern(null, "contains?"), Symbol.intern(null, "e"), RT.keyword(null, "age")}))).withMeta(((IPersistentMap)(RT.map(RT.keyword(null, "line"), 27, RT.keyword(null, "column"), 18, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 27, RT.keyword(null, "start-column"), 18, RT.keyword(null, "end-line"), 27, RT.keyword(null, "end-column"), 35)))))}))).withMeta(((IPersistentMap)(RT.map(RT.keyword(null, "line"), 27, RT.keyword(null, "column"), 10, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 27, RT.keyword(null, "start-column"), 10, RT.keyword(null, "end-line"), 27, RT.keyword(null, "end-column"), 36)))));

    public static readonly Keyword const__10_actual = RT.keyword(default(string), "actual");

    public static readonly Var const__11_cons = RT.var("clojure.core","cons");

    public static readonly Keyword const__12_message = RT.keyword(default(string), "message");

    public static readonly Keyword const__13_fail = RT.keyword(default(string), "fail");

    public static readonly AFn const__14_not = (Symbol.intern(null, "not")) as AFn;

    public static readonly AFn const__15_clojure_core_eq = (Symbol.intern(null, "=")) as AFn;

    public static readonly Keyword const__16_error = RT.keyword(default(string), "error");

    #endregion

    /// <summary>
    /// Entity checked for the presence of the :age key.
    /// </summary>
    public object HasAgeSubject;

    public HasAgeKeyTest(object e)
    {
        this.HasAgeSubject = e;
    }

    public override object invoke()
    {
        object result;
        try
        {
            // contains? tests key presence, not the value, so an :age key mapped to nil still
            // yields true. A present key gives values = (true true) and an absent one gives (true
            // false).
            object values = ((IFn)const__0_list.getRawRoot()).invoke(true, ((IFn)const__1_contains_qmark.getRawRoot()).invoke(HasAgeSubject, const__2_age));
            // (= true false) is false, which leads to a failure report with :actual (not (= true
            // false)).
            object equal = ((IFn)const__3_apply.getRawRoot()).invoke(const__4_clojure_core_eq.getRawRoot(), values);
            // Same truthiness rule as the other tests: null or false fails and anything else
            // passes.
            if (equal != null && !(equal is bool b && !b))
                ((IFn)const__5_do_report.getRawRoot()).invoke(RT.mapUniqueKeys(const__6_type, const__7_pass, const__8_expected, const__9, const__10_actual, ((IFn)const__11_cons.getRawRoot()).invoke(const__4_clojure_core_eq.getRawRoot(), values), const__12_message, (object)null));
            else
                ((IFn)const__5_do_report.getRawRoot()).invoke(RT.mapUniqueKeys(const__6_type, const__13_fail, const__8_expected, const__9, const__10_actual, ((IFn)const__0_list.getRawRoot()).invoke(const__14_not, ((IFn)const__11_cons.getRawRoot()).invoke(const__15_clojure_core_eq, values)), const__12_message, (object)null));
            // Returns true or false from =, not the report result.
            result = equal;
        }
        catch (Exception ex)
        {
            // An exception, for example from contains? on a value it does not support, is reported
            // as :error with the exception as :actual.
            result = ((IFn)const__5_do_report.getRawRoot()).invoke(RT.mapUniqueKeys(const__6_type, const__16_error, const__8_expected, const__9, const__10_actual, ex, const__12_message, (object)null));
        }

        return result;
    }

    /// <summary>
    /// Callable only with no arguments.
    /// </summary>
    public override bool HasArity(int arity)
    {
        return arity == 0;
    }
}

/// <summary>
/// Asserts (= false (contains? e :not-found)), that is, that the entity has no :not-found key.
/// </summary>
[Serializable]
public class LacksNotFoundKeyTest : AFunction
{
    #region Constants

    public static readonly Var const__0_list = RT.var("clojure.core","list");

    public static readonly Var const__1_contains_qmark = RT.var("clojure.core","contains?");

    public static readonly Keyword const__2_not_found = RT.keyword(default(string), "not-found");

    public static readonly Var const__3_apply = RT.var("clojure.core","apply");

    public static readonly Var const__4_clojure_core_eq = RT.var("clojure.core","=");

    public static readonly Var const__5_do_report = RT.var("clojure.test","do-report");

    public static readonly Keyword const__6_type = RT.keyword(default(string), "type");

    public static readonly Keyword const__7_pass = RT.keyword(default(string), "pass");

    public static readonly Keyword const__8_expected = RT.keyword(default(string), "expected");

    /// <summary>
    /// Quoted form (= false (contains? e :not-found)) with position metadata, used as :expected.
    /// </summary>
    public static readonly object const__9 = ((IObj)(PersistentList.create(new object[] {Symbol.intern(null, "="), false, ((IObj)(PersistentList.create(new object[] {Symbol.intern(null, "contains?"), Symbol.intern(null, "e"), RT.keyword(null, "not-found")}))).withMeta(((IPersistentMap)(RT.map(RT.keyword(null, "line"), 28, RT.keyword(null, "column"), 19, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 28, RT.keyword(null, "start-column"), 19, RT.keyword(null, "end-line"), 28, RT.keyword(null, "end-column"), 42)))))}))).withMeta(((IPersistentMap)(RT.map(RT.keyword(null, "line"), 28, RT.keyword(null, "column"), 10, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 28, RT.keyword(null, "start-column"), 10, RT.keyword(null, "end-line"), 28, RT.keyword(null, "end-column"), 43)))));

    public static readonly Keyword const__10_actual = RT.keyword(default(string), "actual");

    public static readonly Var const__11_cons = RT.var("clojure.core","cons");

    public static readonly Keyword const__12_message = RT.keyword(default(string), "message");

    public static readonly Keyword const__13_fail = RT.keyword(default(string), "fail");

    public static readonly AFn const__14_not = (Symbol.intern(null, "not")) as AFn;

    public static readonly AFn const__15_clojure_core_eq = (Symbol.intern(null, "=")) as AFn;

    public static readonly Keyword const__16_error = RT.keyword(default(string), "error");

    #endregion

    /// <summary>
    /// Entity checked for the absence of the :not-found key.
    /// </summary>
    public object LacksNotFoundSubject;

    public LacksNotFoundKeyTest(object e)
    {
        this.LacksNotFoundSubject = e;
    }

    public override object invoke()
    {
        object result;
        try
        {
            // An absent key gives values = (false false), which passes. A present key, even one
            // mapped to nil, gives (false true), which fails.
            object values = ((IFn)const__0_list.getRawRoot()).invoke(false, ((IFn)const__1_contains_qmark.getRawRoot()).invoke(LacksNotFoundSubject, const__2_not_found));
            // apply = on (false false) returns true. The pass depends on that true, not on the
            // false values inside the list.
            object equal = ((IFn)const__3_apply.getRawRoot()).invoke(const__4_clojure_core_eq.getRawRoot(), values);
            // On failure, :actual reads (not (= false true)).
            if (equal != null && !(equal is bool b && !b))
                ((IFn)const__5_do_report.getRawRoot()).invoke(RT.mapUniqueKeys(const__6_type, const__7_pass, const__8_expected, const__9, const__10_actual, ((IFn)const__11_cons.getRawRoot()).invoke(const__4_clojure_core_eq.getRawRoot(), values), const__12_message, (object)null));
            else
                ((IFn)const__5_do_report.getRawRoot()).invoke(RT.mapUniqueKeys(const__6_type, const__13_fail, const__8_expected, const__9, const__10_actual, ((IFn)const__0_list.getRawRoot()).invoke(const__14_not, ((IFn)const__11_cons.getRawRoot()).invoke(const__15_clojure_core_eq, values)), const__12_message, (object)null));
            // The equality result is returned to the caller.
            result = equal;
        }
        catch (Exception ex)
        {
            // Errors are reported with the exception as :actual, and do-report's return value is
            // returned.
            result = ((IFn)const__5_do_report.getRawRoot()).invoke(RT.mapUniqueKeys(const__6_type, const__16_error, const__8_expected, const__9, const__10_actual, ex, const__12_message, (object)null));
        }

        return result;
    }

    /// <summary>
    /// Only zero arguments are accepted.
    /// </summary>
    public override bool HasArity(int arity)
    {
        return arity == 0;
    }
}

/// <summary>
/// Asserts that e, poured into an empty map, equals the expected map with name, age 19 and the aka
/// set.
/// </summary>
[Serializable]
public class MapEqualityTest : AFunction
{
    #region Constants

    public static readonly Var const__0_list = RT.var("clojure.core", "list");

    public static readonly Var const__1_into = RT.var("clojure.core","into");

    public static readonly Keyword const__2_name = RT.keyword(default(string), "name");

    public static readonly Keyword const__3_age = RT.keyword(default(string), "age");

    public static readonly object const__4_age_value = 19L;

    public static readonly Keyword const__5_aka = RT.keyword(default(string), "aka");

    /// <summary>
    /// Set for the :aka entry of the expected map. It is equal in content to AkaSetTest's expected
    /// set but is a separate object.
    /// </summary>
    public static readonly AFn const__6 = (clojure.lang.PersistentHashSet.create(new object[] {"Y", "X"})) as AFn;

    public static readonly Var const__7_apply = RT.var("clojure.core","apply");

    public static readonly Var const__8_clojure_core_eq = RT.var("clojure.core","=");

    public static readonly Var const__9_do_report = RT.var("clojure.test","do-report");

    public static readonly Keyword const__10_type = RT.keyword(default(string), "type");

    public static readonly Keyword const__11_pass = RT.keyword(default(string), "pass");

    public static readonly Keyword const__12_expected = RT.keyword(default(string), "expected");

    /// <summary>
    /// Quoted form (= (into {} e) {...}) with position metadata, used as :expected. It spans two
    /// source lines in its metadata.
    /// </summary>
    public static readonly object const__13 = ((IObj)(PersistentList.create(new object[] {Symbol.intern(null, "="), ((IObj)(PersistentList.create(new object[] {Symbol.intern(null, "into"), RT.map(new object[0]), Symbol.intern(null, "e")}))).withMeta(((IPersistentMap)(RT.map(RT.keyword(null, "line"), 29, RT.keyword(null, "column"), 13, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 29, RT.keyword(null, "start-column"), 13, RT.keyword(null, "end-line"), 29, RT.keyword(null, "end-column"), 23))))), RT.map(RT.keyword(null, "name"), "Ivan", RT.keyword(null, "age"), 19L, RT.keyword(null, "aka"), clojure.lang.PersistentHashSet.create(new object[] {"Y", "X"}))}))).withMeta(((IPersistentMap)(RT.map(RT.keyword(null, "line"), 29, RT.keyword(null, "column"), 10, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 29, RT.keyword(null, "start-column"), 10, RT.keyword(null, "end-line"), 30, RT.keyword(null, "end-column"), 53)))));

    public static readonly Keyword const__14_actual = RT.keyword(default(string), "actual");

    public static readonly Var const__15_cons = RT.var("clojure.core","cons");

    public static readonly Keyword const__16_message = RT.keyword(default(string), "message");

    public static readonly Keyword const__17_fail = RT.keyword(default(string), "fail");

    public static readonly AFn const__18_not = (Symbol.intern(null, "not")) as AFn;

    public static readonly AFn const__19_clojure_core_eq = (Symbol.intern(null, "=")) as AFn;

    public static readonly Keyword const__20_error = RT.keyword(default(string), "error");

    #endregion

    /// <summary>
    /// Entity compared as a whole after conversion to a plain map.
    /// </summary>
    public object MapEqualitySubject;

    public MapEqualityTest(object e)
    {
        this.MapEqualitySubject = e;
    }

    public override object invoke()
    {
        object result;
        try
        {
            // into copies e's entries into an empty array map, so a record or other map-like
            // subject is compared as an ordinary map. The expected map is built fresh on every
            // call, with the long 19 and the shared set.
            object values = ((IFn)const__0_list.getRawRoot()).invoke(((IFn)const__1_into.getRawRoot()).invoke(PersistentArrayMap.EMPTY, MapEqualitySubject), RT.mapUniqueKeys(const__2_name, "Ivan", const__3_age, const__4_age_value, const__5_aka, const__6));
            // Map equality needs exactly the same keys and equal values. An extra key on e, or a
            // missing :aka, makes this false.
            object equal = ((IFn)const__7_apply.getRawRoot()).invoke(const__8_clojure_core_eq.getRawRoot(), values);
            // A false or null result gives a failure report with :actual (not (= {...} {...}))
            // built from the symbol =.
            if (equal != null && !(equal is bool b && !b))
                ((IFn)const__9_do_report.getRawRoot()).invoke(RT.mapUniqueKeys(const__10_type, const__11_pass, const__12_expected, const__13, const__14_actual, ((IFn)const__15_cons.getRawRoot()).invoke(const__8_clojure_core_eq.getRawRoot(), values), const__16_message, (object)null));
            else
                ((IFn)const__9_do_report.getRawRoot()).invoke(RT.mapUniqueKeys(const__10_type, const__17_fail, const__12_expected, const__13, const__14_actual, ((IFn)const__0_list.getRawRoot()).invoke(const__18_not, ((IFn)const__15_cons.getRawRoot()).invoke(const__19_clojure_core_eq, values)), const__16_message, (object)null));
            // Returns the equality result unchanged.
            result = equal;
        }
        catch (Exception ex)
        {
            // An exception from into, for example when e's elements are not map entries, is
            // reported as :error.
            result = ((IFn)const__9_do_report.getRawRoot()).invoke(RT.mapUniqueKeys(const__10_type, const__20_error, const__12_expected, const__13, const__14_actual, ex, const__16_message, (object)null));
        }

        return result;
    }

    /// <summary>
    /// Zero arguments only, matching invoke.
    /// </summary>
    public override bool HasArity(int arity)
    {
        return arity == 0;
    }
}
