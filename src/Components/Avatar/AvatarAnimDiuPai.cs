/*
 * Declares an empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Components.Avatar
{
    public class AvatarAnimDiuPai : MonoBehaviour
    {

    }
}
