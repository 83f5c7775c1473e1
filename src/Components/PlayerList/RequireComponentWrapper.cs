/*
 * Adds a cached accessor for a component of type T on the same GameObject; Unity's null check
 * means a missing or destroyed component is looked up again on the next read.
 */
using UnityEngine;

namespace Components.PlayerList
{
    public class RequireComponentWrapper<T>
        : MonoBehaviour
        where T : Component
    {
        private T _component = null;

        public T Component
        {
            get
            {
                if (!_component)
                {
                    return _component = GetComponent<T>();
                }
                else
                {
                    return _component;
                }
            }
        }
    }
}
