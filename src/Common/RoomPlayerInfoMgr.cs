/*
 * Supplies the room player info manager with the avatars held by its base vsScreen.
 */
using UnityEngine;
using Common;

namespace Common
{
    public class RoomPlayerInfoMgr : RoomPlayerInfoManager
    {
        protected override RoomPlayerAvatar avatars {
            get {
                return base.vsScreen.Avatars;
            }
        }
    }
}
