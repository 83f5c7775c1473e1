/*
 * Picks one player whose honors are shown. It pairs each player's info with that player's valid
 * honor items and drops players who have none. It then chooses among the rest with a hash of all
 * their names joined together, and returns null if no player has honors.
 */
using Components.DataCenter;
using Components.Honor;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using System;
using System.Linq;

namespace Components.UserStoreInfo
{
    public static class UserHonorController
    {
        public static HonorViewModel BuildHonorViewModel(
            UserPropInfo[] userInfos,
            GlobalDataCenter database,
            GameBase.RoomCommDataBase roomData)
        {
            var items = userInfos
                .Select(info => (info, ExtendStoredItemHub.GetValidHonorItems(info, database).ToArray()))
                .Where(u => !u.Item2.IsNullOrEmpty())
                .ToArray();
            if (items.Length == 0)
            {
                return null;
            }

            var name = string.Join("", items.Select(u => u.info.userName));
            // The same set of names always picks the same player; for example, with 3 candidates
            // and a hash of 7, index 1 is chosen.
            var index = Math.Abs(name.GetHashCode()) % items.Length;
            var pair = items[index];
            return new HonorViewModel
            {
                ViewSeatTypeIndex = (int)roomData.SeatIndexToSeatType(roomData.getSeatIdx(pair.info.userName)),
                RawInfo = pair.info,
                Honors = pair.Item2,
            };
        }
    }
}
