/*
 * Positional factory that builds a PullLimitExpr from exactly two arguments, expr and limit. It
 * passes both through as given.
 */
using System;
using clojure.lang;
using datascript.pull_parser;

[Serializable]
public class PullLimitExprFactory : AFunction
{
	static PullLimitExprFactory()
	{
	}
	
	public PullLimitExprFactory()
	{
	}

    public override object invoke(object expr, object limit)
	{
		return (object) new PullLimitExpr(expr, limit);
	}

	public override bool HasArity(int n)
	{
		// Only arity 2 is accepted, matching the one invoke overload.
		if (n != 2)
			return false;
		return true;
	}
}
