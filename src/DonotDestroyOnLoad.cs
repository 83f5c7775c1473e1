/*
 * Keeps the whole GameObject alive across scene loads from Awake on.
 */
using UnityEngine;

public class DonotDestroyOnLoad : MonoBehaviour
{
    void Awake()
    {
        Object.DontDestroyOnLoad(this.gameObject);
    }
}
