/*
 * Abstract base joining IObj and ILookupThunk for the rattr thunk of a reverse attribute. The
 * metadata constructor argument is dropped, so subclasses keep their own metadata field.
 */
using ILookupThunk=clojure.lang.ILookupThunk;
using IObj=clojure.lang.IObj;
using IPersistentMap=clojure.lang.IPersistentMap;

namespace DeftypeBase.datascript.pull_parser
{
	public abstract class PullReverseAttrNameRattrThunkBase : IObj, ILookupThunk
	{
		
		public PullReverseAttrNameRattrThunkBase()
		{
		}

		public PullReverseAttrNameRattrThunkBase(IPersistentMap __meta)
		{
		}
		
		public abstract object get(object target);
		
		public abstract IPersistentMap meta();
		
		public abstract IObj withMeta(IPersistentMap meta);
	}
}
