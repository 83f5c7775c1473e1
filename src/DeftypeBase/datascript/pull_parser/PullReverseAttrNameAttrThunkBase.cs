/*
 * Abstract base joining IObj and ILookupThunk for the reverse-attribute thunk. Both constructors
 * store nothing, so a subclass must hold its own metadata and implement every member.
 */
using ILookupThunk=clojure.lang.ILookupThunk;
using IObj=clojure.lang.IObj;
using IPersistentMap=clojure.lang.IPersistentMap;

namespace DeftypeBase.datascript.pull_parser
{
	public abstract class PullReverseAttrNameAttrThunkBase : IObj, ILookupThunk
	{
		
		public PullReverseAttrNameAttrThunkBase()
		{
		}

		public PullReverseAttrNameAttrThunkBase(IPersistentMap __meta)
		{
		}
		
		public abstract object get(object target);
		
		public abstract IPersistentMap meta();
		
		public abstract IObj withMeta(IPersistentMap meta);
	}
}
