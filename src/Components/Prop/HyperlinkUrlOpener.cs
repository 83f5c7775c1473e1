/*
 * Declares an empty MonoBehaviour with no fields or behavior.
 */
using UnityEngine;

namespace Components.Prop
{
    public class HyperlinkOpenTester : MonoBehaviour
    {

    }
}
