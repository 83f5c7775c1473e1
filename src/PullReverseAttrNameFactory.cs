/*
 * Positional factory that builds a PullReverseAttrName from exactly two arguments, attr and rattr,
 * passed through unchanged.
 */
using clojure.lang;
using datascript.pull_parser;
using System;

[Serializable]
public class PullReverseAttrNameFactory : AFunction
{
  static PullReverseAttrNameFactory()
  {
  }

  public PullReverseAttrNameFactory()
  {
  }

  public override object invoke(object attr, object rattr)
  {
    return (object) new PullReverseAttrName(attr, rattr);
  }

  public override bool HasArity(int n)
  {
    // Any count other than 2 is rejected, matching the single invoke overload.
    if (n != 2)
      return false;
    return true;
  }
}
