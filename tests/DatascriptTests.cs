// Tests for the datascript parts: records of 001 (datascript.query.Context), 010 (datascript.db.TxReport),
// 016 (datascript.parser), the pull parser of 006, and the compiled test fns of 003 and 015.
using System;
using System.Collections.Generic;
using clojure.lang;
using datascript.pull_parser;
using Xunit;

public class DatascriptTests
{
    /// <summary>
    /// Builds a keyword with no namespace, so each record field is looked up by its bare name, such
    /// as :tempids.
    /// </summary>
    static Keyword K(string name) { return RT.keyword(null, name); }

    /// <summary>
    /// Each row pairs a record built with 1L, 2L, 3L… in constructor order with its field names in
    /// that same order, so field i is expected to hold i + 1.
    /// </summary>
    public static IEnumerable<object[]> Records()
    {
        yield return new object[] { new datascript.query.Context(1L, 2L, 3L), new[] { "rels", "sources", "rules" } };
        yield return new object[] { new datascript.db.TxReport(1L, 2L, 3L, 4L, 5L), new[] { "db-before", "db-after", "tx-data", "tempids", "tx-meta" } };
        yield return new object[] { new datascript.parser.Variable(1L), new[] { "symbol" } };
    }

    [Theory]
    [MemberData(nameof(Records))]
    public void RecordWorksAsAMap(IPersistentMap rec, string[] fields)
    {
        // Traced for TxReport: "tempids" is the fourth name, so i is 3 and the expected value is
        // 4L.
        for (int i = 0; i < fields.Length; i++) Assert.Equal(i + 1L, rec.valAt(K(fields[i])));
        Assert.Equal(fields.Length, rec.count());
        Assert.Null(rec.valAt(K("extra")));

        // A key that is not a declared field still keeps the record's own type, and both count and
        // seq include it beside the declared fields.
        var withExtra = rec.assoc(K("extra"), "x");
        Assert.Equal(rec.GetType(), withExtra.GetType());
        Assert.Equal("x", withExtra.valAt(K("extra")));
        Assert.Equal(fields.Length + 1, withExtra.count());
        Assert.Equal(fields.Length + 1, RT.count(withExtra.seq()));

        // assoc returns a new record; the last assert shows the original still holds 1L, so it is
        // left unchanged.
        var changed = rec.assoc(K(fields[0]), "new");
        Assert.Equal("new", changed.valAt(K(fields[0])));
        Assert.Equal(1L, rec.valAt(K(fields[0])));

        Assert.True(rec.Equals(withExtra.without(K("extra"))));
        // Removing a declared field cannot keep the record type, so the result is a map of another
        // type holding the remaining fields.
        var plain = rec.without(K(fields[0]));
        Assert.IsNotType(rec.GetType(), plain);
        Assert.Equal(fields.Length - 1, plain.count());
        Assert.False(plain.containsKey(K(fields[0])));

        var twin = ((IPersistentMap)withExtra.without(K("extra")));
        Assert.True(rec.Equals(twin));
        // Records that compare equal must also give the same hasheq, or they would misbehave as
        // keys in hashed collections.
        Assert.Equal(((IHashEq)rec).hasheq(), ((IHashEq)twin).hasheq());
        Assert.False(rec.Equals(changed));

        var meta = RT.map(K("doc"), "m");
        var withMeta = ((IObj)rec).withMeta((IPersistentMap)meta);
        Assert.Same(meta, ((IMeta)withMeta).meta());
        Assert.True(rec.Equals(withMeta));
    }

    [Fact]
    public void RecordRefusesEmptyAndDuplicateAssocEx()
    {
        var rec = new datascript.query.Context(1L, 2L, 3L);
        Assert.Throws<InvalidOperationException>(() => rec.empty());
        // Assert.Throws matches the exact type, so assocEx on a key that is already a field must
        // throw System.Exception itself, while a new key is added.
        Assert.Throws<Exception>(() => rec.assocEx(K("rels"), 9L));
        Assert.Equal(9L, rec.assocEx(K("other"), 9L).valAt(K("other")));
    }

    [Fact]
    public void PullParserFactoriesBuildRecordsAndThunksReadFields()
    {
        PullAttrNameInit.invokeStatic();
        PullReverseAttrNameInit.invokeStatic();
        var attr = (PullAttrName)RT.var("datascript.pull-parser", "->PullAttrName").invoke(K("name"));
        Assert.Equal(K("name"), attr.valAt(K("attr")));
        // The map factory fills the declared field from the map and keeps any other key, here :as,
        // as an extra entry.
        var fromMap = (PullAttrName)RT.var("datascript.pull-parser", "map->PullAttrName").invoke(RT.map(K("attr"), K("name"), K("as"), "n"));
        Assert.Equal(K("name"), fromMap.valAt(K("attr")));
        Assert.Equal("n", fromMap.valAt(K("as")));

        var reverse = (PullReverseAttrName)RT.var("datascript.pull-parser", "->PullReverseAttrName").invoke(K("_child"), K("child"));
        var reverseFromMap = RT.var("datascript.pull-parser", "map->PullReverseAttrName").invoke(RT.map(K("attr"), K("_child"), K("rattr"), K("child")));
        Assert.True(reverse.Equals(reverseFromMap));
        Assert.Equal(K("child"), reverse.valAt(K("rattr")));

        // A lookup site answers get with itself; fault on a record yields a thunk that reads the
        // field from that record type and answers itself for a record of another type.
        var site = new KeywordLookupSite(K("attr"));
        Assert.Same(site, site.get(attr));
        var thunk = site.fault(attr);
        Assert.Equal(K("name"), thunk.get(attr));
        Assert.Same(thunk, thunk.get(reverse));
        var rattr = new KeywordLookupSite(K("rattr")).fault(reverse);
        Assert.Equal(K("child"), rattr.get(reverse));
        Assert.Same(rattr, rattr.get(attr));
        // A key that is not a declared field gets no thunk.
        Assert.Null(attr.getLookupThunk(K("other")));
    }

    /// <summary>
    /// clojure.test keeps its pass, fail and error tallies in a map held by the Ref bound to
    /// *report-counters*, hence two derefs.
    /// </summary>
    static IPersistentMap Counters()
    {
        return (IPersistentMap)((Ref)RT.var("clojure.test", "*report-counters*").deref()).deref();
    }

    static long Count(string type) { return Convert.ToInt64(RT.get(Counters(), K(type), 0L)); }

    [Fact]
    public void CompiledEntityTestsReportToClojureTest()
    {
        var e10 = RT.map(K("name"), "child");
        var entities = new Dictionary<long, object> { { 1L, RT.map(K("children"), RT.set(e10)) }, { 10L, e10 } };
        var lookup = new CoreFn("e", a => entities[(long)a[0]]);
        // The tallies are shared across the run, so the checks below compare against this
        // snapshot, not absolute values.
        long pass = Count("pass"), fail = Count("fail"), error = Count("error");

        Assert.Equal(true, new ChildrenOfOneTest(lookup).invoke());
        Assert.Equal(true, new AgeValueTest(RT.map(K("age"), 19L)).invoke());
        Assert.Equal(pass + 2, Count("pass"));

        Assert.Equal(false, new AgeValueTest(RT.map(K("age"), 20L)).invoke());
        Assert.Equal(fail + 1, Count("fail"));

        // A string in place of the lookup fn is reported as one error through clojure.test; no
        // exception reaches this test.
        new ChildrenOfOneTest("not a fn").invoke();
        Assert.Equal(error + 1, Count("error"));
    }

    [Fact]
    public void CompiledTestOfAnEntityWithoutChildrenKeepsTheCallersThreadBindings()
    {
        var probe = RT.var("datascript.test.entity", "probe");
        var lookup = new CoreFn("e", a => RT.map(K("name"), "leaf"));
        Var.pushThreadBindings(RT.map(probe, "outer"));
        try
        {
            Assert.Equal(true, new ChildrenOfHundredTest(lookup).invoke());
            // After invoke, probe still reads "outer", so any bindings the compiled test pushes
            // are popped before it returns.
            Assert.Equal("outer", Var.getThreadBindings().valAt(probe));
        }
        finally
        {
            Var.popThreadBindings();
        }
    }

    [Fact]
    public void ListenTestRunsNothingWhileTheTestVarIsUndefined()
    {
        long tests = Count("test");
        // With the test var undefined the runner returns null and the test tally stays unchanged.
        Assert.Null(TestListenRunner.invokeStatic());
        Assert.Equal(tests, Count("test"));
    }
}
