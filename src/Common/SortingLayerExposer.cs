/*
 * Declares a MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Common
{
    public class SortingLayerExposer : MonoBehaviour
    {
    }
}
