/*
 * Declares two components with Transform and Image reference fields, one type marked AllowNone and
 * one holding a serialized private and a public field.
 */
using Components.Attributes;
using UnityEngine;
using UnityEngine.UI;

namespace Components.NoneReferenceTracker.Test
{
    [AllowNone]
    public class AllowNoneClass: MonoBehaviour
    {
        public Transform none;
    }
    public class NoneTestCs : MonoBehaviour
    {
        [SerializeField] Image _privateImg;
        public Image _publicImg;
    }
}
