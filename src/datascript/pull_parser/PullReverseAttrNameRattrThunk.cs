using clojure.lang;

namespace datascript.pull_parser
{
  public partial class PullReverseAttrNameRattrThunk
  {
    /// <summary>
    /// Reads :rattr of a PullReverseAttrName whose class is the captured one; for any other target it returns itself,
    /// so the call site faults in a thunk for that target.
    /// </summary>
    public override object get(object target)
    {
      object sameClass = ((IFn) const__0.getRawRoot()).invoke(((IFn) const__1.getRawRoot()).invoke(target), this.gclass);
      if (sameClass != null && !(sameClass is bool && !(bool) sameClass))
        return ((PullReverseAttrName) target).rattr;
      return this;
    }
  }
}
