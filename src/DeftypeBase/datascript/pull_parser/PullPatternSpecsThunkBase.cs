/*
 * Abstract base joining IObj and ILookupThunk for the pattern-specs thunk. It stores nothing, not
 * even the metadata passed to its constructor, so subclasses keep all state.
 */
using ILookupThunk=clojure.lang.ILookupThunk;
using IObj=clojure.lang.IObj;
using IPersistentMap=clojure.lang.IPersistentMap;

namespace DeftypeBase.datascript.pull_parser
{
	public abstract class PullPatternSpecsThunkBase : IObj, ILookupThunk
	{
		
		public PullPatternSpecsThunkBase()
		{
		}

		public PullPatternSpecsThunkBase(IPersistentMap __meta)
		{
		}
		
		public abstract object get(object target);
		
		public abstract IPersistentMap meta();
		
		public abstract IObj withMeta(IPersistentMap meta);
	}
}
