using System;
using clojure.lang;

/// <summary>
/// The direct call of datascript.impl.core/ITransientCollection's -conj!: the fallback the
/// TransientCollectionInvoker uses for a collection that implements the protocol interface itself.
/// </summary>
[Serializable]
public class TransientCollectionConjFn : AFunction
{
    public override object invoke(object x, object y)
    {
        // Throws InvalidCastException when x does not implement ITransientCollection.
        return ((datascript.impl.core.ITransientCollection) x)._conj_BANG_(y);
    }

    public override bool HasArity(int x)
    {
        return x == 2;
    }
}
