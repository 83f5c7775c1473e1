/*
 * Defines four zero-argument Clojure functions. Each runs one clojure.test equality assertion
 * about the :_children or :_father attribute of an entity. Every instance holds a lookup function
 * that maps a numeric id to an entity. invoke fetches an entity, reads the attribute through a
 * cached keyword lookup site, pairs it with an expected value in a list and applies clojure.core/=
 * to that list. The outcome goes to clojure.test/do-report as a :pass, :fail or :error map with a
 * quoted expected form. Static constructors fill each class's Vars, keywords, forms and lookup
 * cache once, so all instances of a class share one cached thunk.
 */
using System;
using clojure.lang;

/// <summary>
/// Asserts that the entity with id 1 has a nil :_children value, comparing the looked-up attribute
/// against nil.
/// </summary>
[Serializable]
public class ChildrenEmptyTest : AFunction
{
	/// <summary>
	/// Holds the Var for clojure.core/list; invoke reads its root value on every call rather than
	/// capturing it once.
	/// </summary>
	protected internal static Var ListVar;

	protected internal static Keyword ChildrenKey;

	/// <summary>
	/// Boxed once as a long, so every call passes the same id object to the lookup function.
	/// </summary>
	protected internal static object OneValue;

	protected internal static Var ApplyVar;

	protected internal static Var EqualsVar;

	protected internal static Var DoReportVar;

	protected internal static Keyword TypeKey;

	protected internal static Keyword PassKey;

	protected internal static Keyword ExpectedKey;

	/// <summary>
	/// Quoted form (= (:_children (e 1)) nil), used only as the :expected entry of each report. It
	/// is data and is never evaluated; its metadata records where the assertion sits in its source.
	/// </summary>
	protected internal static object ExpectedForm;

	protected internal static Keyword ActualKey;

	protected internal static Var ConsVar;

	protected internal static Keyword MessageKey;

	protected internal static Keyword FailKey;

	protected internal static AFn NotSymbol;

	protected internal static AFn EqualsSymbol;

	protected internal static Keyword ErrorKey;

	/// <summary>
	/// Call-site cache for the keyword read; its fault method returns a thunk built for the target
	/// it is given.
	/// </summary>
	protected internal static KeywordLookupSite KeywordSite;

	/// <summary>
	/// Current thunk for the keyword read. It starts as the site itself and is replaced each time
	/// fault runs; being static, it is shared by every instance of the class.
	/// </summary>
	protected internal static ILookupThunk KeywordThunk;

	/// <summary>
	/// Function from id to entity. It must implement IFn, otherwise the cast in invoke throws and
	/// the assertion reports :error instead of :fail.
	/// </summary>
	public object Lookup;

	/// <summary>
	/// Resolves Vars and interns keywords and symbols once per class, before any instance can run
	/// invoke.
	/// </summary>
	static ChildrenEmptyTest()
	{
		ListVar = RT.var("clojure.core", "list");
		ChildrenKey = RT.keyword(null, "_children");
		OneValue = 1L;
		ApplyVar = RT.var("clojure.core", "apply");
		EqualsVar = RT.var("clojure.core", "=");
		DoReportVar = RT.var("clojure.test", "do-report");
		TypeKey = RT.keyword(null, "type");
		PassKey = RT.keyword(null, "pass");
		ExpectedKey = RT.keyword(null, "expected");
		ExpectedForm = ((IObj)PersistentList.create(new object[3]
		{
			Symbol.intern(null, "="),
			((IObj)PersistentList.create(new object[2]
			{
				RT.keyword(null, "_children"),
				((IObj)PersistentList.create(new object[2]
				{
					Symbol.intern(null, "e"),
					1L
				})).withMeta(RT.map(RT.keyword(null, "line"), 77, RT.keyword(null, "column"), 27, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 77, RT.keyword(null, "start-column"), 27, RT.keyword(null, "end-line"), 77, RT.keyword(null, "end-column"), 31)))
			})).withMeta(RT.map(RT.keyword(null, "line"), 77, RT.keyword(null, "column"), 15, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 77, RT.keyword(null, "start-column"), 15, RT.keyword(null, "end-line"), 77, RT.keyword(null, "end-column"), 32))),
			null
		})).withMeta(RT.map(RT.keyword(null, "line"), 77, RT.keyword(null, "column"), 12, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 77, RT.keyword(null, "start-column"), 12, RT.keyword(null, "end-line"), 77, RT.keyword(null, "end-column"), 38)));
		ActualKey = RT.keyword(null, "actual");
		ConsVar = RT.var("clojure.core", "cons");
		MessageKey = RT.keyword(null, "message");
		FailKey = RT.keyword(null, "fail");
		NotSymbol = (AFn)Symbol.intern(null, "not");
		EqualsSymbol = (AFn)Symbol.intern(null, "=");
		ErrorKey = RT.keyword(null, "error");
		// Both fields start as the same site object. invoke treats a get that returns the thunk
		// itself as a request to call fault and cache its result.
		KeywordThunk = (KeywordSite = new KeywordLookupSite(RT.keyword(null, "_children")));
	}

	/// <summary>
	/// Stores the caller's lookup function as given; nothing is checked until invoke runs.
	/// </summary>
	public ChildrenEmptyTest(object lookup)
	{
		this.Lookup = lookup;
	}

	/// <summary>
	/// Runs the assertion. It returns whatever = produced, or, when anything throws, whatever
	/// do-report returns for the error.
	/// </summary>
	public override object invoke()
	{
		object result;
		try
		{
			IFn listFn = (IFn)ListVar.getRawRoot();
			object args;
			ILookupThunk thunk = KeywordThunk;
			// Fetches entity 1. A throwing lookup or a Lookup that is not IFn lands in the catch
			// and is reported as :error.
			object entity = ((IFn)Lookup).invoke(OneValue);
			// Reads :_children through the cached thunk. A result identical to the thunk itself
			// means the cache does not fit this entity.
			object value = thunk.get(entity);
			// On that signal, fault builds a fitting thunk, stores it in the static field for
			// later calls and is asked again. The list is (actual nil); for example, an entity
			// with no children gives (nil nil), which makes = true.
			args = listFn.invoke((thunk != value) ? value : (KeywordThunk = KeywordSite.fault(entity)).get(entity), null);
			// Applies = to every element of args, so adding an element to the list changes the
			// comparison's arity.
			object passed = ((IFn)ApplyVar.getRawRoot()).invoke(EqualsVar.getRawRoot(), args);
			object check;
			// Clojure truthiness: only null and boolean false count as failure. The pass report's
			// :actual is the = function value consed onto args, while the fail report builds (not
			// (= ...)) from symbols and the evaluated args.
			if ((check = passed) != null && (!(check is bool) || (bool)check))
			{
				((IFn)DoReportVar.getRawRoot()).invoke(RT.mapUniqueKeys(TypeKey, PassKey, ExpectedKey, ExpectedForm, ActualKey, ((IFn)ConsVar.getRawRoot()).invoke(EqualsVar.getRawRoot(), args), MessageKey, null));
			}
			else
			{
				((IFn)DoReportVar.getRawRoot()).invoke(RT.mapUniqueKeys(TypeKey, FailKey, ExpectedKey, ExpectedForm, ActualKey, ((IFn)ListVar.getRawRoot()).invoke(NotSymbol, ((IFn)ConsVar.getRawRoot()).invoke(EqualsSymbol, args)), MessageKey, null));
			}
			// Returns the raw comparison result, not the value do-report returned.
			result = passed;
		}
		catch (Exception ex)
		{
			// Records the exception itself as :actual and rethrows nothing, so a failing lookup
			// never escapes to the caller.
			result = ((IFn)DoReportVar.getRawRoot()).invoke(RT.mapUniqueKeys(TypeKey, ErrorKey, ExpectedKey, ExpectedForm, ActualKey, ex, MessageKey, null));
		}
		return result;
	}

	/// <summary>
	/// Only arity zero is accepted, matching the single invoke overload.
	/// </summary>
	public override bool HasArity(int arity)
	{
		if (arity != 0)
		{
			return false;
		}
		return true;
	}
}

/// <summary>
/// Asserts that the :_father value of entity 1 equals a set holding the entity looked up for id 10.
/// </summary>
[Serializable]
public class FatherLinkTest : AFunction
{
	protected internal static Var ListVar;

	protected internal static Keyword FatherKey;

	protected internal static object OneValue;

	protected internal static object TenValue;

	protected internal static Var ApplyVar;

	protected internal static Var EqualsVar;

	protected internal static Var DoReportVar;

	protected internal static Keyword TypeKey;

	protected internal static Keyword PassKey;

	protected internal static Keyword ExpectedKey;

	protected internal static object ExpectedForm;

	protected internal static Keyword ActualKey;

	protected internal static Var ConsVar;

	protected internal static Keyword MessageKey;

	protected internal static Keyword FailKey;

	protected internal static AFn NotSymbol;

	protected internal static AFn EqualsSymbol;

	protected internal static Keyword ErrorKey;

	protected internal static KeywordLookupSite KeywordSite;

	protected internal static ILookupThunk KeywordThunk;

	public object Lookup;

	static FatherLinkTest()
	{
		ListVar = RT.var("clojure.core", "list");
		FatherKey = RT.keyword(null, "_father");
		OneValue = 1L;
		// Id of the expected father. It is looked up inside invoke, so the expected set comes from
		// the current lookup function.
		TenValue = (object)10L;
		ApplyVar = RT.var("clojure.core", "apply");
		EqualsVar = RT.var("clojure.core", "=");
		DoReportVar = RT.var("clojure.test", "do-report");
		TypeKey = RT.keyword(null, "type");
		PassKey = RT.keyword(null, "pass");
		ExpectedKey = RT.keyword(null, "expected");
		// Quoted form (= (:_father (e 1)) #{(e 10)}); its set holds the unevaluated list (e 10),
		// not an entity.
		ExpectedForm = ((IObj)PersistentList.create(new object[3]
		{
			Symbol.intern(null, "="),
			((IObj)PersistentList.create(new object[2]
			{
				RT.keyword(null, "_father"),
				((IObj)PersistentList.create(new object[2]
				{
					Symbol.intern(null, "e"),
					1L
				})).withMeta(RT.map(RT.keyword(null, "line"), 78, RT.keyword(null, "column"), 27, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 78, RT.keyword(null, "start-column"), 27, RT.keyword(null, "end-line"), 78, RT.keyword(null, "end-column"), 31)))
			})).withMeta(RT.map(RT.keyword(null, "line"), 78, RT.keyword(null, "column"), 15, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 78, RT.keyword(null, "start-column"), 15, RT.keyword(null, "end-line"), 78, RT.keyword(null, "end-column"), 32))),
			PersistentHashSet.create(((IObj)PersistentList.create(new object[2]
			{
				Symbol.intern(null, "e"),
				10L
			})).withMeta(RT.map(RT.keyword(null, "line"), 78, RT.keyword(null, "column"), 37, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 78, RT.keyword(null, "start-column"), 37, RT.keyword(null, "end-line"), 78, RT.keyword(null, "end-column"), 42))))
		})).withMeta(RT.map(RT.keyword(null, "line"), 78, RT.keyword(null, "column"), 12, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 78, RT.keyword(null, "start-column"), 12, RT.keyword(null, "end-line"), 78, RT.keyword(null, "end-column"), 44)));
		ActualKey = RT.keyword(null, "actual");
		ConsVar = RT.var("clojure.core", "cons");
		MessageKey = RT.keyword(null, "message");
		FailKey = RT.keyword(null, "fail");
		NotSymbol = (AFn)Symbol.intern(null, "not");
		EqualsSymbol = (AFn)Symbol.intern(null, "=");
		ErrorKey = RT.keyword(null, "error");
		// A separate static cache for :_father, independent of the caches in the other classes.
		KeywordThunk = (KeywordSite = new KeywordLookupSite(RT.keyword(null, "_father")));
	}

	public FatherLinkTest(object lookup)
	{
		this.Lookup = lookup;
	}

	public override object invoke()
	{
		object result;
		try
		{
			IFn listFn = (IFn)ListVar.getRawRoot();
			object args;
			ILookupThunk thunk = KeywordThunk;
			// Entity 1 is the child whose father link is checked.
			object entity = ((IFn)Lookup).invoke(OneValue);
			object value = thunk.get(entity);
			// The expected side is a one-element set built by RT.set from the lookup of id 10, so
			// = compares the attribute against a set, not a single entity. A throw from that
			// second lookup is also reported as :error.
			args = listFn.invoke((thunk != value) ? value : (KeywordThunk = KeywordSite.fault(entity)).get(entity), RT.set(((IFn)Lookup).invoke(TenValue)));
			object passed = ((IFn)ApplyVar.getRawRoot()).invoke(EqualsVar.getRawRoot(), args);
			object check;
			// Same truthiness rule as the first class; on failure :actual reads as (not (=
			// father-value #{entity})) with the evaluated values.
			if ((check = passed) != null && (!(check is bool) || (bool)check))
			{
				((IFn)DoReportVar.getRawRoot()).invoke(RT.mapUniqueKeys(TypeKey, PassKey, ExpectedKey, ExpectedForm, ActualKey, ((IFn)ConsVar.getRawRoot()).invoke(EqualsVar.getRawRoot(), args), MessageKey, null));
			}
			else
			{
				((IFn)DoReportVar.getRawRoot()).invoke(RT.mapUniqueKeys(TypeKey, FailKey, ExpectedKey, ExpectedForm, ActualKey, ((IFn)ListVar.getRawRoot()).invoke(NotSymbol, ((IFn)ConsVar.getRawRoot()).invoke(EqualsSymbol, args)), MessageKey, null));
			}
			result = passed;
		}
		catch (Exception ex)
		{
			// The exception becomes :actual, and the method returns the result of do-report.
			result = ((IFn)DoReportVar.getRawRoot()).invoke(RT.mapUniqueKeys(TypeKey, ErrorKey, ExpectedKey, ExpectedForm, ActualKey, ex, MessageKey, null));
		}
		return result;
	}

	/// <summary>
	/// Zero arguments only, like every class here.
	/// </summary>
	public override bool HasArity(int arity)
	{
		if (arity != 0)
		{
			return false;
		}
		return true;
	}
}

/// <summary>
/// Mirror of the father check: asserts that entity 10 lists exactly the entity for id 1 under
/// :_children.
/// </summary>
[Serializable]
public class ChildrenSetTest : AFunction
{
	protected internal static Var ListVar;

	protected internal static Keyword ChildrenKey;

	protected internal static object TenValue;

	protected internal static object OneValue;

	protected internal static Var ApplyVar;

	protected internal static Var EqualsVar;

	protected internal static Var DoReportVar;

	protected internal static Keyword TypeKey;

	protected internal static Keyword PassKey;

	protected internal static Keyword ExpectedKey;

	protected internal static object ExpectedForm;

	protected internal static Keyword ActualKey;

	protected internal static Var ConsVar;

	protected internal static Keyword MessageKey;

	protected internal static Keyword FailKey;

	protected internal static AFn NotSymbol;

	protected internal static AFn EqualsSymbol;

	protected internal static Keyword ErrorKey;

	protected internal static KeywordLookupSite KeywordSite;

	protected internal static ILookupThunk KeywordThunk;

	public object Lookup;

	static ChildrenSetTest()
	{
		ListVar = RT.var("clojure.core", "list");
		ChildrenKey = RT.keyword(null, "_children");
		// Here the roles swap: 10 is the entity read and 1 is the expected set member.
		TenValue = (object)10L;
		OneValue = 1L;
		ApplyVar = RT.var("clojure.core", "apply");
		EqualsVar = RT.var("clojure.core", "=");
		DoReportVar = RT.var("clojure.test", "do-report");
		TypeKey = RT.keyword(null, "type");
		PassKey = RT.keyword(null, "pass");
		ExpectedKey = RT.keyword(null, "expected");
		// Quoted form (= (:_children (e 10)) #{(e 1)}). Reports show this form, so changing the
		// ids in invoke without changing it makes reports misleading.
		ExpectedForm = ((IObj)PersistentList.create(new object[3]
		{
			Symbol.intern(null, "="),
			((IObj)PersistentList.create(new object[2]
			{
				RT.keyword(null, "_children"),
				((IObj)PersistentList.create(new object[2]
				{
					Symbol.intern(null, "e"),
					10L
				})).withMeta(RT.map(RT.keyword(null, "line"), 79, RT.keyword(null, "column"), 27, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 79, RT.keyword(null, "start-column"), 27, RT.keyword(null, "end-line"), 79, RT.keyword(null, "end-column"), 32)))
			})).withMeta(RT.map(RT.keyword(null, "line"), 79, RT.keyword(null, "column"), 15, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 79, RT.keyword(null, "start-column"), 15, RT.keyword(null, "end-line"), 79, RT.keyword(null, "end-column"), 33))),
			PersistentHashSet.create(((IObj)PersistentList.create(new object[2]
			{
				Symbol.intern(null, "e"),
				1L
			})).withMeta(RT.map(RT.keyword(null, "line"), 79, RT.keyword(null, "column"), 37, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 79, RT.keyword(null, "start-column"), 37, RT.keyword(null, "end-line"), 79, RT.keyword(null, "end-column"), 41))))
		})).withMeta(RT.map(RT.keyword(null, "line"), 79, RT.keyword(null, "column"), 12, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 79, RT.keyword(null, "start-column"), 12, RT.keyword(null, "end-line"), 79, RT.keyword(null, "end-column"), 43)));
		ActualKey = RT.keyword(null, "actual");
		ConsVar = RT.var("clojure.core", "cons");
		MessageKey = RT.keyword(null, "message");
		FailKey = RT.keyword(null, "fail");
		NotSymbol = (AFn)Symbol.intern(null, "not");
		EqualsSymbol = (AFn)Symbol.intern(null, "=");
		ErrorKey = RT.keyword(null, "error");
		KeywordThunk = (KeywordSite = new KeywordLookupSite(RT.keyword(null, "_children")));
	}

	public ChildrenSetTest(object lookup)
	{
		this.Lookup = lookup;
	}

	public override object invoke()
	{
		object result;
		try
		{
			IFn listFn = (IFn)ListVar.getRawRoot();
			object args;
			ILookupThunk thunk = KeywordThunk;
			// Entity 10 is the parent whose children are read.
			object entity = ((IFn)Lookup).invoke(TenValue);
			object value = thunk.get(entity);
			// Builds (children-value #{entity-1}). For example, if entity 10's :_children equals a
			// set holding only entity 1, = returns true and a :pass is reported.
			args = listFn.invoke((thunk != value) ? value : (KeywordThunk = KeywordSite.fault(entity)).get(entity), RT.set(((IFn)Lookup).invoke(OneValue)));
			object passed = ((IFn)ApplyVar.getRawRoot()).invoke(EqualsVar.getRawRoot(), args);
			object check;
			if ((check = passed) != null && (!(check is bool) || (bool)check))
			{
				((IFn)DoReportVar.getRawRoot()).invoke(RT.mapUniqueKeys(TypeKey, PassKey, ExpectedKey, ExpectedForm, ActualKey, ((IFn)ConsVar.getRawRoot()).invoke(EqualsVar.getRawRoot(), args), MessageKey, null));
			}
			else
			{
				((IFn)DoReportVar.getRawRoot()).invoke(RT.mapUniqueKeys(TypeKey, FailKey, ExpectedKey, ExpectedForm, ActualKey, ((IFn)ListVar.getRawRoot()).invoke(NotSymbol, ((IFn)ConsVar.getRawRoot()).invoke(EqualsSymbol, args)), MessageKey, null));
			}
			// The pass or fail result of = is what callers get back.
			result = passed;
		}
		catch (Exception ex)
		{
			// Errors from either lookup, or from reading the keyword, end up here as an :error
			// report.
			result = ((IFn)DoReportVar.getRawRoot()).invoke(RT.mapUniqueKeys(TypeKey, ErrorKey, ExpectedKey, ExpectedForm, ActualKey, ex, MessageKey, null));
		}
		return result;
	}

	public override bool HasArity(int arity)
	{
		if (arity != 0)
		{
			return false;
		}
		return true;
	}
}

/// <summary>
/// Asserts that entity 10's :_father value equals the set of the entities looked up for ids 100 and
/// 101.
/// </summary>
[Serializable]
public class FatherSetTest : AFunction
{
	protected internal static Var ListVar;

	protected internal static Keyword FatherKey;

	protected internal static object TenValue;

	protected internal static object HundredValue;

	protected internal static object HundredOneValue;

	protected internal static Var ApplyVar;

	protected internal static Var EqualsVar;

	protected internal static Var DoReportVar;

	protected internal static Keyword TypeKey;

	protected internal static Keyword PassKey;

	protected internal static Keyword ExpectedKey;

	protected internal static object ExpectedForm;

	protected internal static Keyword ActualKey;

	protected internal static Var ConsVar;

	protected internal static Keyword MessageKey;

	protected internal static Keyword FailKey;

	protected internal static AFn NotSymbol;

	protected internal static AFn EqualsSymbol;

	protected internal static Keyword ErrorKey;

	protected internal static KeywordLookupSite KeywordSite;

	protected internal static ILookupThunk KeywordThunk;

	public object Lookup;

	static FatherSetTest()
	{
		ListVar = RT.var("clojure.core", "list");
		FatherKey = RT.keyword(null, "_father");
		TenValue = (object)10L;
		// Ids 100 and 101 are both resolved inside invoke to form the two expected members.
		HundredValue = (object)100L;
		HundredOneValue = (object)101L;
		ApplyVar = RT.var("clojure.core", "apply");
		EqualsVar = RT.var("clojure.core", "=");
		DoReportVar = RT.var("clojure.test", "do-report");
		TypeKey = RT.keyword(null, "type");
		PassKey = RT.keyword(null, "pass");
		ExpectedKey = RT.keyword(null, "expected");
		// Quoted form (= (:_father (e 10)) #{(e 100) (e 101)}), with each member kept as an
		// unevaluated list.
		ExpectedForm = ((IObj)PersistentList.create(new object[3]
		{
			Symbol.intern(null, "="),
			((IObj)PersistentList.create(new object[2]
			{
				RT.keyword(null, "_father"),
				((IObj)PersistentList.create(new object[2]
				{
					Symbol.intern(null, "e"),
					10L
				})).withMeta(RT.map(RT.keyword(null, "line"), 80, RT.keyword(null, "column"), 27, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 80, RT.keyword(null, "start-column"), 27, RT.keyword(null, "end-line"), 80, RT.keyword(null, "end-column"), 32)))
			})).withMeta(RT.map(RT.keyword(null, "line"), 80, RT.keyword(null, "column"), 15, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 80, RT.keyword(null, "start-column"), 15, RT.keyword(null, "end-line"), 80, RT.keyword(null, "end-column"), 33))),
			PersistentHashSet.create(((IObj)PersistentList.create(new object[2]
			{
				Symbol.intern(null, "e"),
				100L
			})).withMeta(RT.map(RT.keyword(null, "line"), 80, RT.keyword(null, "column"), 37, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 80, RT.keyword(null, "start-column"), 37, RT.keyword(null, "end-line"), 80, RT.keyword(null, "end-column"), 43))), ((IObj)PersistentList.create(new object[2]
			{
				Symbol.intern(null, "e"),
				101L
			})).withMeta(RT.map(RT.keyword(null, "line"), 80, RT.keyword(null, "column"), 45, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 80, RT.keyword(null, "start-column"), 45, RT.keyword(null, "end-line"), 80, RT.keyword(null, "end-column"), 51))))
		})).withMeta(RT.map(RT.keyword(null, "line"), 80, RT.keyword(null, "column"), 12, RT.keyword(null, "source-span"), RT.map(RT.keyword(null, "start-line"), 80, RT.keyword(null, "start-column"), 12, RT.keyword(null, "end-line"), 80, RT.keyword(null, "end-column"), 53)));
		ActualKey = RT.keyword(null, "actual");
		ConsVar = RT.var("clojure.core", "cons");
		MessageKey = RT.keyword(null, "message");
		FailKey = RT.keyword(null, "fail");
		NotSymbol = (AFn)Symbol.intern(null, "not");
		EqualsSymbol = (AFn)Symbol.intern(null, "=");
		ErrorKey = RT.keyword(null, "error");
		KeywordThunk = (KeywordSite = new KeywordLookupSite(RT.keyword(null, "_father")));
	}

	public FatherSetTest(object lookup)
	{
		this.Lookup = lookup;
	}

	public override object invoke()
	{
		object result;
		try
		{
			IFn listFn = (IFn)ListVar.getRawRoot();
			object args;
			ILookupThunk thunk = KeywordThunk;
			// Entity 10 is the one whose :_father value is read.
			object entity = ((IFn)Lookup).invoke(TenValue);
			object value = thunk.get(entity);
			// Three lookups run here: 10 for the attribute, then 100 and 101 for the set. A throw
			// from any of them skips both reports and goes to the :error path.
			args = listFn.invoke((thunk != value) ? value : (KeywordThunk = KeywordSite.fault(entity)).get(entity), RT.set(((IFn)Lookup).invoke(HundredValue), ((IFn)Lookup).invoke(HundredOneValue)));
			object passed = ((IFn)ApplyVar.getRawRoot()).invoke(EqualsVar.getRawRoot(), args);
			object check;
			// Passes only when the attribute equals the whole set; a value matching just one of
			// the two entities is reported as :fail.
			if ((check = passed) != null && (!(check is bool) || (bool)check))
			{
				((IFn)DoReportVar.getRawRoot()).invoke(RT.mapUniqueKeys(TypeKey, PassKey, ExpectedKey, ExpectedForm, ActualKey, ((IFn)ConsVar.getRawRoot()).invoke(EqualsVar.getRawRoot(), args), MessageKey, null));
			}
			else
			{
				((IFn)DoReportVar.getRawRoot()).invoke(RT.mapUniqueKeys(TypeKey, FailKey, ExpectedKey, ExpectedForm, ActualKey, ((IFn)ListVar.getRawRoot()).invoke(NotSymbol, ((IFn)ConsVar.getRawRoot()).invoke(EqualsSymbol, args)), MessageKey, null));
			}
			result = passed;
		}
		catch (Exception ex)
		{
			// The exception object is reported as :actual, and do-report's return value becomes
			// the result.
			result = ((IFn)DoReportVar.getRawRoot()).invoke(RT.mapUniqueKeys(TypeKey, ErrorKey, ExpectedKey, ExpectedForm, ActualKey, ex, MessageKey, null));
		}
		return result;
	}

	/// <summary>
	/// Rejects every arity except zero.
	/// </summary>
	public override bool HasArity(int arity)
	{
		if (arity != 0)
		{
			return false;
		}
		return true;
	}
}
