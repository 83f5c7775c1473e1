/*
 * Three zero-argument clojure.test assertions, each holding a callable Subject that is invoked
 * with long ids to fetch values, whose keyword fields are then followed with cached keyword
 * lookups. Each invoke compares the reached value with another value fetched from Subject using
 * clojure.core's =. It then calls clojure.test's do-report with :pass, :fail or :error, passing a
 * quoted expected form that carries line and column metadata. The static constructors must run
 * before invoke, because they fill the Vars, keywords, lookup sites and expected forms that invoke
 * reads. Lookup thunks live in static fields, so every instance of a class shares them, and a
 * thunk replaced on one call is used by later calls.
 */
#pragma warning disable 109
/// <summary>
/// Zero-argument test function that asserts (= (-&gt; (e 1) :children first :children) #{(e 100) (e
/// 101)}), where e is the Subject.
/// </summary>
[System.Serializable]
public class FirstChildTest : clojure.lang.AFunction {

    /// <summary>
    /// Vars are resolved once here, but invoke reads their root value through getRawRoot on each
    /// call. Root redefinitions are therefore seen, while thread-local bindings are not.
    /// </summary>
    protected internal static clojure.lang.Var ListFn = null;
    protected internal static clojure.lang.Keyword ChildrenKeyword = null;
    protected internal static clojure.lang.Var FirstFn = null;
    /// <summary>
    /// Boxed long ids passed to Subject; boxing them once avoids a fresh box on each call.
    /// </summary>
    protected internal static object IndexOne = null;
    protected internal static object IndexHundred = null;
    protected internal static object IndexHundredOne = null;
    protected internal static clojure.lang.Var ApplyFn = null;
    protected internal static clojure.lang.Var EqualsFn = null;
    protected internal static clojure.lang.Var DoReportFn = null;
    protected internal static clojure.lang.Keyword TypeKeyword = null;
    protected internal static clojure.lang.Keyword PassKeyword = null;
    protected internal static clojure.lang.Keyword ExpectedKeyword = null;
    /// <summary>
    /// Quoted form reported as :expected in every outcome, built by Form and Span in the static
    /// constructor.
    /// </summary>
    protected internal static object ExpectedForm = null;
    protected internal static clojure.lang.Keyword ActualKeyword = null;
    protected internal static clojure.lang.Var ConsFn = null;
    protected internal static clojure.lang.Keyword MessageKeyword = null;
    protected internal static clojure.lang.Keyword FailKeyword = null;
    /// <summary>
    /// Symbols, not functions, used only to build the readable (not (= a b)) form in a failure
    /// report.
    /// </summary>
    protected internal static clojure.lang.AFn NotSymbol = null;
    protected internal static clojure.lang.AFn EqualSymbol = null;
    protected internal static clojure.lang.Keyword ErrorKeyword = null;
    /// <summary>
    /// Each lookup site is paired with a thunk field, and the thunk starts out as the site itself.
    /// A thunk whose get returns the thunk object itself signals a miss, and the site's fault then
    /// supplies a replacement thunk for that target.
    /// </summary>
    protected internal static clojure.lang.KeywordLookupSite ChildrenSite;
    protected internal static clojure.lang.ILookupThunk ChildrenThunk;
    protected internal static clojure.lang.KeywordLookupSite GrandChildrenSite;
    protected internal static clojure.lang.ILookupThunk GrandChildrenThunk;

    /// <summary>
    /// Must be castable to IFn; if it is not, the cast in invoke throws, and the exception is
    /// reported as :error rather than escaping.
    /// </summary>
    public object Subject = null;

    static FirstChildTest() {
        ListFn = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "list")));
        ChildrenKeyword = clojure.lang.RT.keyword(null, "children");
        FirstFn = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "first")));
        IndexOne = 1L;
        IndexHundred = 100L;
        IndexHundredOne = 101L;
        ApplyFn = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "apply")));
        EqualsFn = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "=")));
        DoReportFn = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.test", "do-report")));
        TypeKeyword = clojure.lang.RT.keyword(null, "type");
        PassKeyword = clojure.lang.RT.keyword(null, "pass");
        ExpectedKeyword = clojure.lang.RT.keyword(null, "expected");
        ExpectedForm = Form(Span(63, 12, 70),
            clojure.lang.Symbol.intern(null, "="),
            Form(Span(63, 15, 50),
                clojure.lang.Symbol.intern(null, "->"),
                Form(Span(63, 19, 23), clojure.lang.Symbol.intern(null, "e"), 1L),
                clojure.lang.RT.keyword(null, "children"),
                clojure.lang.Symbol.intern(null, "first"),
                clojure.lang.RT.keyword(null, "children")),
            clojure.lang.PersistentHashSet.create(new object[] {
                Form(Span(63, 54, 60), clojure.lang.Symbol.intern(null, "e"), 100L),
                Form(Span(63, 62, 68), clojure.lang.Symbol.intern(null, "e"), 101L) }));
        ActualKeyword = clojure.lang.RT.keyword(null, "actual");
        ConsFn = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "cons")));
        MessageKeyword = clojure.lang.RT.keyword(null, "message");
        FailKeyword = clojure.lang.RT.keyword(null, "fail");
        NotSymbol = ((clojure.lang.AFn)(clojure.lang.Symbol.intern(null, "not")));
        EqualSymbol = ((clojure.lang.AFn)(clojure.lang.Symbol.intern(null, "=")));
        ErrorKeyword = clojure.lang.RT.keyword(null, "error");
        // The same :children keyword gets two separate sites so that each of the two lookups in
        // invoke caches its own thunk for its own target type.
        ChildrenThunk = (clojure.lang.ILookupThunk)(ChildrenSite = new clojure.lang.KeywordLookupSite(clojure.lang.RT.keyword(null, "children")));
        GrandChildrenThunk = (clojure.lang.ILookupThunk)(GrandChildrenSite = new clojure.lang.KeywordLookupSite(clojure.lang.RT.keyword(null, "children")));
    }

    public FirstChildTest(object e) {
        this.Subject = e;
    }

    private static clojure.lang.IPersistentMap Span(int line, int column, int endColumn) {
        return (clojure.lang.IPersistentMap)clojure.lang.RT.map(new object[] {
            clojure.lang.RT.keyword(null, "line"), line,
            clojure.lang.RT.keyword(null, "column"), column,
            clojure.lang.RT.keyword(null, "source-span"), clojure.lang.RT.map(new object[] {
                clojure.lang.RT.keyword(null, "start-line"), line,
                clojure.lang.RT.keyword(null, "start-column"), column,
                clojure.lang.RT.keyword(null, "end-line"), line,
                clojure.lang.RT.keyword(null, "end-column"), endColumn }) });
    }

    /// <summary>
    /// Makes a persistent list of the items in order and attaches meta, so (Span(..), "=", x)
    /// yields (= x) carrying that position.
    /// </summary>
    private static object Form(clojure.lang.IPersistentMap meta, params object[] items) {
        return ((clojure.lang.IObj)clojure.lang.PersistentList.create((System.Collections.IList)items)).withMeta(meta);
    }

    /// <summary>
    /// Fetches entity 1, reads its :children, takes the first child, and reads that child's
    /// :children. It compares the result with the set of entities 100 and 101, then reports the
    /// outcome. On pass or fail it returns the result of =. On an exception it returns whatever
    /// do-report returns.
    /// </summary>
    public override object invoke() {
        object result;
        try {
            clojure.lang.IFn listFn = (clojure.lang.IFn)ListFn.getRawRoot();
            // The thunk fields are copied to locals first, so each sentinel check compares against
            // the very thunk that performed the lookup, even if the field is replaced in between.
            clojure.lang.ILookupThunk grandChildrenThunk = GrandChildrenThunk;
            clojure.lang.IFn firstFn = (clojure.lang.IFn)FirstFn.getRawRoot();
            clojure.lang.ILookupThunk childrenThunk = ChildrenThunk;
            // Subject is called with 1L; any exception it throws goes to the :error branch.
            object parent = ((clojure.lang.IFn)Subject).invoke(IndexOne);
            object children = childrenThunk.get(parent);
            // A reference-equal result means the cached thunk cannot serve this target. The site's
            // fault makes a new thunk, which is stored for later calls and used to redo the lookup
            // here.
            if ((object)childrenThunk == children)
            {
                children = (ChildrenThunk = ((clojure.lang.ILookupSite)ChildrenSite).fault(parent)).get(parent);
            }
            // Only the first element of the children collection is followed; the rest are ignored.
            object firstChild = firstFn.invoke(children);
            object grandChildren = grandChildrenThunk.get(firstChild);
            if ((object)grandChildrenThunk == grandChildren)
            {
                grandChildren = (GrandChildrenThunk = ((clojure.lang.ILookupSite)GrandChildrenSite).fault(firstChild)).get(firstChild);
            }
            // Builds the two-element list (grandChildren #{(e 100) (e 101)}). Because = on a set
            // is true only for another set with equal elements, the grandchildren pass only if
            // they form such a set; their order does not matter.
            object actual = listFn.invoke(grandChildren, clojure.lang.RT.set(new object[] { ((clojure.lang.IFn)Subject).invoke(IndexHundred), ((clojure.lang.IFn)Subject).invoke(IndexHundredOne) }));
            // Applying = to the list is the same as (= grandChildren expectedSet), and the boolean
            // it returns becomes the method's return value.
            result = ((clojure.lang.IFn)ApplyFn.getRawRoot()).invoke(EqualsFn.getRawRoot(), actual);
            // Clojure truthiness: only null and false fail; any other value counts as a pass.
            if (result != null && (!(result is bool) || (bool)result))
            {
                ((clojure.lang.IFn)DoReportFn.getRawRoot()).invoke(clojure.lang.RT.mapUniqueKeys(new object[] { TypeKeyword, PassKeyword, ExpectedKeyword, ExpectedForm, ActualKeyword, ((clojure.lang.IFn)ConsFn.getRawRoot()).invoke(EqualsFn.getRawRoot(), actual), MessageKeyword, null }));
            }
            else
            {
                ((clojure.lang.IFn)DoReportFn.getRawRoot()).invoke(clojure.lang.RT.mapUniqueKeys(new object[] { TypeKeyword, FailKeyword, ExpectedKeyword, ExpectedForm, ActualKeyword, ((clojure.lang.IFn)ListFn.getRawRoot()).invoke(NotSymbol, ((clojure.lang.IFn)ConsFn.getRawRoot()).invoke(EqualSymbol, actual)), MessageKeyword, null }));
            }
        } catch (System.Exception error) {
            // Catches every exception from the lookups, the Subject calls and the comparison. The
            // exception object itself is sent as :actual, and do-report's return value replaces
            // the result.
            result = ((clojure.lang.IFn)DoReportFn.getRawRoot()).invoke(clojure.lang.RT.mapUniqueKeys(new object[] { TypeKeyword, ErrorKeyword, ExpectedKeyword, ExpectedForm, ActualKeyword, error, MessageKeyword, null }));
        }
        return result;
    }

    /// <summary>
    /// Only a call with no arguments is accepted, matching the single invoke overload defined here.
    /// </summary>
    public override bool HasArity(int arity) {
        if (arity != 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

}

#pragma warning restore 109
#pragma warning disable 109
/// <summary>
/// Zero-argument test function that asserts (= (-&gt; (e 10) :children first :father) (e 10)),
/// checking that the first child of entity 10 points back to it.
/// </summary>
[System.Serializable]
public class FatherOfChildTest : clojure.lang.AFunction {

    protected internal static clojure.lang.Var ListFn = null;
    protected internal static clojure.lang.Keyword FatherKeyword = null;
    protected internal static clojure.lang.Var FirstFn = null;
    protected internal static clojure.lang.Keyword ChildrenKeyword = null;
    /// <summary>
    /// Both ids are 10L but are kept as separate boxed fields: Subject is called twice, and the
    /// results are compared by value, not by identity.
    /// </summary>
    protected internal static object IndexTen = null;
    protected internal static object IndexTenSecond = null;
    protected internal static clojure.lang.Var ApplyFn = null;
    protected internal static clojure.lang.Var EqualsFn = null;
    protected internal static clojure.lang.Var DoReportFn = null;
    protected internal static clojure.lang.Keyword TypeKeyword = null;
    protected internal static clojure.lang.Keyword PassKeyword = null;
    protected internal static clojure.lang.Keyword ExpectedKeyword = null;
    protected internal static object ExpectedForm = null;
    protected internal static clojure.lang.Keyword ActualKeyword = null;
    protected internal static clojure.lang.Var ConsFn = null;
    protected internal static clojure.lang.Keyword MessageKeyword = null;
    protected internal static clojure.lang.Keyword FailKeyword = null;
    protected internal static clojure.lang.AFn NotSymbol = null;
    protected internal static clojure.lang.AFn EqualSymbol = null;
    protected internal static clojure.lang.Keyword ErrorKeyword = null;
    protected internal static clojure.lang.KeywordLookupSite ChildrenSite;
    protected internal static clojure.lang.ILookupThunk ChildrenThunk;
    protected internal static clojure.lang.KeywordLookupSite FatherSite;
    protected internal static clojure.lang.ILookupThunk FatherThunk;

    public object Subject = null;

    static FatherOfChildTest() {
        ListFn = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "list")));
        FatherKeyword = clojure.lang.RT.keyword(null, "father");
        FirstFn = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "first")));
        ChildrenKeyword = clojure.lang.RT.keyword(null, "children");
        IndexTen = 10L;
        IndexTenSecond = 10L;
        ApplyFn = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "apply")));
        EqualsFn = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "=")));
        DoReportFn = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.test", "do-report")));
        TypeKeyword = clojure.lang.RT.keyword(null, "type");
        PassKeyword = clojure.lang.RT.keyword(null, "pass");
        ExpectedKeyword = clojure.lang.RT.keyword(null, "expected");
        ExpectedForm = Form(Span(64, 12, 57),
            clojure.lang.Symbol.intern(null, "="),
            Form(Span(64, 15, 49),
                clojure.lang.Symbol.intern(null, "->"),
                Form(Span(64, 19, 24), clojure.lang.Symbol.intern(null, "e"), 10L),
                clojure.lang.RT.keyword(null, "children"),
                clojure.lang.Symbol.intern(null, "first"),
                clojure.lang.RT.keyword(null, "father")),
            Form(Span(64, 51, 56), clojure.lang.Symbol.intern(null, "e"), 10L));
        ActualKeyword = clojure.lang.RT.keyword(null, "actual");
        ConsFn = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "cons")));
        MessageKeyword = clojure.lang.RT.keyword(null, "message");
        FailKeyword = clojure.lang.RT.keyword(null, "fail");
        NotSymbol = ((clojure.lang.AFn)(clojure.lang.Symbol.intern(null, "not")));
        EqualSymbol = ((clojure.lang.AFn)(clojure.lang.Symbol.intern(null, "=")));
        ErrorKeyword = clojure.lang.RT.keyword(null, "error");
        // Separate sites for :children and :father, each caching a thunk for the type of the
        // object it is applied to.
        ChildrenThunk = (clojure.lang.ILookupThunk)(ChildrenSite = new clojure.lang.KeywordLookupSite(clojure.lang.RT.keyword(null, "children")));
        FatherThunk = (clojure.lang.ILookupThunk)(FatherSite = new clojure.lang.KeywordLookupSite(clojure.lang.RT.keyword(null, "father")));
    }

    public FatherOfChildTest(object e) {
        this.Subject = e;
    }

    /// <summary>
    /// Same single-line span metadata builder as in the other classes; end-line always equals line.
    /// </summary>
    private static clojure.lang.IPersistentMap Span(int line, int column, int endColumn) {
        return (clojure.lang.IPersistentMap)clojure.lang.RT.map(new object[] {
            clojure.lang.RT.keyword(null, "line"), line,
            clojure.lang.RT.keyword(null, "column"), column,
            clojure.lang.RT.keyword(null, "source-span"), clojure.lang.RT.map(new object[] {
                clojure.lang.RT.keyword(null, "start-line"), line,
                clojure.lang.RT.keyword(null, "start-column"), column,
                clojure.lang.RT.keyword(null, "end-line"), line,
                clojure.lang.RT.keyword(null, "end-column"), endColumn }) });
    }

    /// <summary>
    /// Wraps the items as a list and attaches the given position map.
    /// </summary>
    private static object Form(clojure.lang.IPersistentMap meta, params object[] items) {
        return ((clojure.lang.IObj)clojure.lang.PersistentList.create((System.Collections.IList)items)).withMeta(meta);
    }

    /// <summary>
    /// Walks entity 10 to its first child and then to that child's :father, and compares that
    /// father with a second fetch of entity 10. The three-way report and the return value work as
    /// in the other classes.
    /// </summary>
    public override object invoke() {
        object result;
        try {
            clojure.lang.IFn listFn = (clojure.lang.IFn)ListFn.getRawRoot();
            clojure.lang.ILookupThunk fatherThunk = FatherThunk;
            clojure.lang.IFn firstFn = (clojure.lang.IFn)FirstFn.getRawRoot();
            clojure.lang.ILookupThunk childrenThunk = ChildrenThunk;
            // Subject is called with 10L to get the starting entity.
            object entity = ((clojure.lang.IFn)Subject).invoke(IndexTen);
            object children = childrenThunk.get(entity);
            // Miss sentinel: the fault result replaces the shared ChildrenThunk, then the lookup
            // is repeated on the same entity.
            if ((object)childrenThunk == children)
            {
                children = (ChildrenThunk = ((clojure.lang.ILookupSite)ChildrenSite).fault(entity)).get(entity);
            }
            // If the children collection is empty, first yields nil, and the :father lookup below
            // then runs on nil.
            object firstChild = firstFn.invoke(children);
            // The :father lookup runs on the child, not on the starting entity, so FatherThunk
            // caches for the child's type.
            object father = fatherThunk.get(firstChild);
            if ((object)fatherThunk == father)
            {
                father = (FatherThunk = ((clojure.lang.ILookupSite)FatherSite).fault(firstChild)).get(firstChild);
            }
            // Fetches entity 10 again and pairs it with the found father. For example, (father
            // entity10) passes under = only if the two fetches are equal.
            object actual = listFn.invoke(father, ((clojure.lang.IFn)Subject).invoke(IndexTenSecond));
            // Equality result; a non-null, non-false value selects the pass report.
            result = ((clojure.lang.IFn)ApplyFn.getRawRoot()).invoke(EqualsFn.getRawRoot(), actual);
            if (result != null && (!(result is bool) || (bool)result))
            {
                ((clojure.lang.IFn)DoReportFn.getRawRoot()).invoke(clojure.lang.RT.mapUniqueKeys(new object[] { TypeKeyword, PassKeyword, ExpectedKeyword, ExpectedForm, ActualKeyword, ((clojure.lang.IFn)ConsFn.getRawRoot()).invoke(EqualsFn.getRawRoot(), actual), MessageKeyword, null }));
            }
            else
            {
                ((clojure.lang.IFn)DoReportFn.getRawRoot()).invoke(clojure.lang.RT.mapUniqueKeys(new object[] { TypeKeyword, FailKeyword, ExpectedKeyword, ExpectedForm, ActualKeyword, ((clojure.lang.IFn)ListFn.getRawRoot()).invoke(NotSymbol, ((clojure.lang.IFn)ConsFn.getRawRoot()).invoke(EqualSymbol, actual)), MessageKeyword, null }));
            }
        } catch (System.Exception error) {
            // Any exception, including a failed cast of Subject to IFn, is reported as :error with
            // the exception as :actual.
            result = ((clojure.lang.IFn)DoReportFn.getRawRoot()).invoke(clojure.lang.RT.mapUniqueKeys(new object[] { TypeKeyword, ErrorKeyword, ExpectedKeyword, ExpectedForm, ActualKeyword, error, MessageKeyword, null }));
        }
        return result;
    }

    /// <summary>
    /// Zero arguments only; any other arity returns false.
    /// </summary>
    public override bool HasArity(int arity) {
        if (arity != 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

}

#pragma warning restore 109
#pragma warning disable 109
/// <summary>
/// Zero-argument test function that asserts (= (-&gt; (e 10) :father :children) #{(e 10)}), the
/// reverse direction of the previous check.
/// </summary>
[System.Serializable]
public class ParentChildrenTest : clojure.lang.AFunction {

    protected internal static clojure.lang.Var ListFn = null;
    protected internal static clojure.lang.Keyword ChildrenKeyword = null;
    protected internal static clojure.lang.Keyword FatherKeyword = null;
    /// <summary>
    /// Two boxed 10L ids: one starts the walk, and the other builds the expected set.
    /// </summary>
    protected internal static object IndexTen = null;
    protected internal static object IndexTenSecond = null;
    protected internal static clojure.lang.Var ApplyFn = null;
    protected internal static clojure.lang.Var EqualsFn = null;
    protected internal static clojure.lang.Var DoReportFn = null;
    protected internal static clojure.lang.Keyword TypeKeyword = null;
    protected internal static clojure.lang.Keyword PassKeyword = null;
    protected internal static clojure.lang.Keyword ExpectedKeyword = null;
    protected internal static object ExpectedForm = null;
    protected internal static clojure.lang.Keyword ActualKeyword = null;
    protected internal static clojure.lang.Var ConsFn = null;
    protected internal static clojure.lang.Keyword MessageKeyword = null;
    protected internal static clojure.lang.Keyword FailKeyword = null;
    protected internal static clojure.lang.AFn NotSymbol = null;
    protected internal static clojure.lang.AFn EqualSymbol = null;
    protected internal static clojure.lang.Keyword ErrorKeyword = null;
    protected internal static clojure.lang.KeywordLookupSite FatherSite;
    protected internal static clojure.lang.ILookupThunk FatherThunk;
    protected internal static clojure.lang.KeywordLookupSite ChildrenSite;
    protected internal static clojure.lang.ILookupThunk ChildrenThunk;

    public object Subject = null;

    static ParentChildrenTest() {
        ListFn = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "list")));
        ChildrenKeyword = clojure.lang.RT.keyword(null, "children");
        FatherKeyword = clojure.lang.RT.keyword(null, "father");
        IndexTen = 10L;
        IndexTenSecond = 10L;
        ApplyFn = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "apply")));
        EqualsFn = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "=")));
        DoReportFn = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.test", "do-report")));
        TypeKeyword = clojure.lang.RT.keyword(null, "type");
        PassKeyword = clojure.lang.RT.keyword(null, "pass");
        ExpectedKeyword = clojure.lang.RT.keyword(null, "expected");
        ExpectedForm = Form(Span(65, 12, 54),
            clojure.lang.Symbol.intern(null, "="),
            Form(Span(65, 15, 43),
                clojure.lang.Symbol.intern(null, "->"),
                Form(Span(65, 19, 24), clojure.lang.Symbol.intern(null, "e"), 10L),
                clojure.lang.RT.keyword(null, "father"),
                clojure.lang.RT.keyword(null, "children")),
            clojure.lang.PersistentHashSet.create(new object[] {
                Form(Span(65, 47, 52), clojure.lang.Symbol.intern(null, "e"), 10L) }));
        ActualKeyword = clojure.lang.RT.keyword(null, "actual");
        ConsFn = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "cons")));
        MessageKeyword = clojure.lang.RT.keyword(null, "message");
        FailKeyword = clojure.lang.RT.keyword(null, "fail");
        NotSymbol = ((clojure.lang.AFn)(clojure.lang.Symbol.intern(null, "not")));
        EqualSymbol = ((clojure.lang.AFn)(clojure.lang.Symbol.intern(null, "=")));
        ErrorKeyword = clojure.lang.RT.keyword(null, "error");
        // Sites for :father and :children, used in that order by invoke.
        FatherThunk = (clojure.lang.ILookupThunk)(FatherSite = new clojure.lang.KeywordLookupSite(clojure.lang.RT.keyword(null, "father")));
        ChildrenThunk = (clojure.lang.ILookupThunk)(ChildrenSite = new clojure.lang.KeywordLookupSite(clojure.lang.RT.keyword(null, "children")));
    }

    public ParentChildrenTest(object e) {
        this.Subject = e;
    }

    /// <summary>
    /// Position metadata builder; column and endColumn bound the form within one line.
    /// </summary>
    private static clojure.lang.IPersistentMap Span(int line, int column, int endColumn) {
        return (clojure.lang.IPersistentMap)clojure.lang.RT.map(new object[] {
            clojure.lang.RT.keyword(null, "line"), line,
            clojure.lang.RT.keyword(null, "column"), column,
            clojure.lang.RT.keyword(null, "source-span"), clojure.lang.RT.map(new object[] {
                clojure.lang.RT.keyword(null, "start-line"), line,
                clojure.lang.RT.keyword(null, "start-column"), column,
                clojure.lang.RT.keyword(null, "end-line"), line,
                clojure.lang.RT.keyword(null, "end-column"), endColumn }) });
    }

    /// <summary>
    /// Turns the items into a list carrying the given metadata.
    /// </summary>
    private static object Form(clojure.lang.IPersistentMap meta, params object[] items) {
        return ((clojure.lang.IObj)clojure.lang.PersistentList.create((System.Collections.IList)items)).withMeta(meta);
    }

    /// <summary>
    /// Reads :father from entity 10, then reads that father's :children, and checks that they equal
    /// the one-element set holding entity 10. Reporting and the return value follow the same pass,
    /// fail and error paths as the other classes.
    /// </summary>
    public override object invoke() {
        object result;
        try {
            clojure.lang.IFn listFn = (clojure.lang.IFn)ListFn.getRawRoot();
            clojure.lang.ILookupThunk childrenThunk = ChildrenThunk;
            clojure.lang.ILookupThunk fatherThunk = FatherThunk;
            // Starting entity; the walk here goes up before coming back down.
            object entity = ((clojure.lang.IFn)Subject).invoke(IndexTen);
            // The :father lookup comes first, so FatherThunk caches for the entity's type.
            object father = fatherThunk.get(entity);
            if ((object)fatherThunk == father)
            {
                father = (FatherThunk = ((clojure.lang.ILookupSite)FatherSite).fault(entity)).get(entity);
            }
            // ChildrenThunk is applied to the father, so its cached thunk is specialised to the
            // father's type.
            object children = childrenThunk.get(father);
            if ((object)childrenThunk == children)
            {
                children = (ChildrenThunk = ((clojure.lang.ILookupSite)ChildrenSite).fault(father)).get(father);
            }
            // The expected value is #{(e 10)}. For example, if the father's :children is a set
            // holding only entity 10, = is true, but any extra child or a non-set collection
            // fails.
            object actual = listFn.invoke(children, clojure.lang.RT.set(new object[] { ((clojure.lang.IFn)Subject).invoke(IndexTenSecond) }));
            // The result of = is kept as the return value on the pass and fail paths.
            result = ((clojure.lang.IFn)ApplyFn.getRawRoot()).invoke(EqualsFn.getRawRoot(), actual);
            if (result != null && (!(result is bool) || (bool)result))
            {
                ((clojure.lang.IFn)DoReportFn.getRawRoot()).invoke(clojure.lang.RT.mapUniqueKeys(new object[] { TypeKeyword, PassKeyword, ExpectedKeyword, ExpectedForm, ActualKeyword, ((clojure.lang.IFn)ConsFn.getRawRoot()).invoke(EqualsFn.getRawRoot(), actual), MessageKeyword, null }));
            }
            else
            {
                ((clojure.lang.IFn)DoReportFn.getRawRoot()).invoke(clojure.lang.RT.mapUniqueKeys(new object[] { TypeKeyword, FailKeyword, ExpectedKeyword, ExpectedForm, ActualKeyword, ((clojure.lang.IFn)ListFn.getRawRoot()).invoke(NotSymbol, ((clojure.lang.IFn)ConsFn.getRawRoot()).invoke(EqualSymbol, actual)), MessageKeyword, null }));
            }
        } catch (System.Exception error) {
            // Errors anywhere in the try block are reported as :error and do not propagate.
            result = ((clojure.lang.IFn)DoReportFn.getRawRoot()).invoke(clojure.lang.RT.mapUniqueKeys(new object[] { TypeKeyword, ErrorKeyword, ExpectedKeyword, ExpectedForm, ActualKeyword, error, MessageKeyword, null }));
        }
        return result;
    }

    /// <summary>
    /// Declares that only the zero-argument call is supported.
    /// </summary>
    public override bool HasArity(int arity) {
        if (arity != 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

}

#pragma warning restore 109
