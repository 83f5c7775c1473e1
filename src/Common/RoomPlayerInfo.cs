/*
 * Declares a room player info component that adds nothing to RoomPlayerInfoSprite.
 */
using UnityEngine;
using GameBase;

namespace Common
{
    public class RoomPlayerInfo : RoomPlayerInfoSprite
    {
    }
}
