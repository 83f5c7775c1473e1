/*
 * Tracks one MonoBehaviour of type T per closed generic type through a static field. The field is
 * set by the first instance to wake and cleared when that instance is destroyed. It can also be
 * found lazily by searching the loaded scene.
 */
using UnityEngine;

namespace Components
{
public class SingletonSceneMonoBehaviour<T> : MonoBehaviour
    where T : MonoBehaviour
{
    protected static T instance;
    
    public static T FindInstance
    {
        get {
            // Searches the scene only while no instance is recorded. A found object is cached for
            // later reads.
            if (instance == null) {

                instance = GameObject.FindObjectOfType<T> ();
            }
            return instance;
        }
    }

	public static T CurrentInstance
    {
        get
        {
            return instance;
        }
    }

    public static bool HasInstance
    {
        get
        {
            return instance != null;
        }
    }

    /// <summary>
    /// A later duplicate does not replace the first instance. Subclasses that override this must
    /// call base, or the field is never set by them.
    /// </summary>
    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
    }

    protected virtual void OnDestroy()
    {
        // Only the recorded instance clears the field, so destroying a duplicate leaves it
        // unchanged.
        if (instance == this as T)
            instance = null;
    }
}
}
