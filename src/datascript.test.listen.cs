/*
 * Runs the test-listen! test through clojure.test's test-var as a zero-argument function, with
 * both vars looked up once when the class loads.
 */
using System;
using clojure.lang;

[Serializable]
public class TestListenRunner : AFunction
{
	protected internal static Var TestVar;

	protected internal static Var TestListenVar;

	static TestListenRunner()
	{
		TestVar = RT.var("clojure.test", "test-var");
		TestListenVar = RT.var("datascript.test.listen", "test-listen!");
	}

	public static object invokeStatic()
	{
		// Passes the var itself, not its value, because test-var reads the test function from the
		// var's metadata.
		return ((IFn)TestVar.deref()).invoke((object)TestListenVar);
	}

	public override object invoke()
	{
		return invokeStatic();
	}

	public override bool HasArity(int arity)
	{
		if (arity is 0)
		{
			return true;
		}
		return false;
	}
}
