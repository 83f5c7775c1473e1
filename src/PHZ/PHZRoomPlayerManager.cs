/*
 * Declares an empty MonoBehaviour component with no fields or logic.
 */
using UnityEngine;
using PHZ;

namespace PHZ
{
    public class PHZRoomPlayerManager : MonoBehaviour
    {
        
    }
}
