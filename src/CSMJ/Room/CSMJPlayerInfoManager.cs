/*
 * Binds the generic mahjong player info manager to CSMJPlayerInfo and takes the avatar set from
 * vsScreen's Avatars.
 */
using CSMJ.Room;
using Components.Attributes;
using Mahjong;
using Common;
using Components;
using Components.PlayerInfo;
using GameBase;
using UnityEngine;

namespace CSMJ.Room
{
    [AllowNone]
    public class CSMJPlayerInfoManager : MahjongPlayerInfoMgrGeneric<CSMJPlayerInfo>
    {
        protected override RoomPlayerAvatar avatars
        {
            get { return vsScreen.Avatars; }
        }
    }
}
