using clojure.lang;
using datascript.pull_parser;
using System;

/// <summary>
/// datascript.pull-parser/->PullAttrName: the positional factory of PullAttrName.
/// </summary>
[Serializable]
public class PullAttrNameFactory : AFunction
{
  public override object invoke(object attr)
  {
    return (object) new PullAttrName(attr);
  }

  public override bool HasArity(int n)
  {
    return n == 1;
  }
}
