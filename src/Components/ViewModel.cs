using System;

namespace Components
{
    /// <summary>
    /// Carries model data and a completion callback to a view. The untyped form also has a blocking
    /// flag that the generic form lacks.
    /// </summary>
    public struct ViewModel
    {
        public object modelData;
        public bool isBlockMode;
        public Action onComplete;
    }

    public struct ViewModel<T>
    {
        public T modelData;
        public Action onComplete;
    }
}
