/*
 * Extension methods that pick a user's stored items and reward seeds for one category at a time.
 * Each GetValid method starts from GetSafeItems, keeps items of one category that pass IsValid
 * against the GlobalDataCenter, then reduces the result to one item per type, id or hyperlink key.
 * The seed methods filter reward seeds by category and seed class without any validity check. Game
 * rights can also include generated items that cover every supported server until the transitional
 * period ends. The game action and camera lookups take the newest matching seed and fall back to
 * None.
 */
using System.Collections.Generic;
using System.Linq;
using Components.DataCenter;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.Prop.Data.Stored.Camera;
using Nornerio.Bamboo.Prop.Data.Stored.GameAction;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using PokerGames.Common.Generic;

namespace Components.UserStoreInfo
{
    public static class ExtendStoredItemHub
    {
        /// <summary>
        /// Only Avatar and HostRoom rewards count as direct; every other reward type returns false.
        /// </summary>
        public static bool IsDirectStore(this PropertyReward reward)
        {
            return reward.type == PropertyRewardType.Avatar || reward.type == PropertyRewardType.HostRoom;
        }
        #region Avatar

        /// <summary>
        /// The category test and IsValid run per item before FindNewestItemForEachType, so an
        /// expired newer item cannot hide a valid older one of the same type.
        /// </summary>
        public static IEnumerable<UserItem> GetValidAvatarItems(this StoredItemHub info, GlobalDataCenter database)
        {
            return info.GetSafeItems()
                .Where(item => item.Seed.Type.IsAvatarItem() && item.IsValid(database))
                .FindNewestItemForEachType();
        }

        /// <summary>
        /// Seeds must both be in the avatar category and be UserSimpleItemSeed instances to be
        /// returned; no validity check applies to seeds.
        /// </summary>
        public static IEnumerable<UserSimpleItemSeed> GetAvatarSeeds(this StoredItemSeedHub reward)
        {
            return reward.GetSafeItemSeeds()
                .Where(seed => seed.Type.IsAvatarItem())
                .WhereSeedTypeOf<UserSimpleItemSeed>();
        }

        #endregion

        #region Table

        public static IEnumerable<UserItem> GetValidTableItems(this StoredItemHub info, GlobalDataCenter database)
        {
            return info.GetSafeItems()
                .Where(item => item.Seed.Type.IsTableItem() && item.IsValid(database))
                .FindNewestItemForEachType();
        }

        public static IEnumerable<UserSimpleItemSeed> GetTableSeeds(this StoredItemSeedHub reward)
        {
            return reward.GetSafeItemSeeds()
                .Where(seed => seed.Type.IsTableItem())
                .WhereSeedTypeOf<UserSimpleItemSeed>();
        }

        #endregion
        #region HostRoom

        public static IEnumerable<UserItem> GetValidHostRoomItems(this StoredItemHub info, GlobalDataCenter database)
        {
            return info.GetSafeItems()
                .Where(item => item.Seed.Type.IsHostRoomItem() && item.IsValid(database))
                .FindNewestItemForEachType();
        }

        public static IEnumerable<UserSimpleItemSeed> GetHostRoomSeeds(this StoredItemSeedHub reward)
        {
            return reward.GetSafeItemSeeds()
                .Where(seed => seed.Type.IsHostRoomItem())
                .WhereSeedTypeOf<UserSimpleItemSeed>();
        }

        #endregion

        #region Halo

        /// <summary>
        /// Unlike the other item lookups, database defaults to null here, so calling without it
        /// passes null into every IsValid call.
        /// </summary>
        public static IEnumerable<UserItem> GetValidHaloItems(this StoredItemHub info, GlobalDataCenter database = null)
        {
            return info.GetSafeItems()
                .WhereSeedTypeOf<UserHaloItemSeed>(StoredItemType.Halo)
                .Where(i => i.IsValid(database))
                .FindNewestItemForEachId(item => (item.Seed as UserHaloItemSeed)?.Id);
        }

        public static IEnumerable<UserHaloItemSeed> GetHaloSeeds(this StoredItemSeedHub reward)
        {
            return reward.GetSafeItemSeeds().WhereSeedTypeOf<UserHaloItemSeed>(StoredItemType.Halo);
        }

        #endregion

        #region Honor

        public static IEnumerable<UserItem> GetValidHonorItems(this StoredItemHub info, GlobalDataCenter database)
        {
            return info.GetSafeItems()
                .WhereSeedTypeOf<UserHonorItemSeed>(StoredItemType.Honor)
                .Where(i => i.IsValid(database))
                .FindNewestItemForEachId(i => (i.Seed as UserHonorItemSeed)?.Id);
        }

        public static IEnumerable<UserHonorItemSeed> GetHonorSeeds(this StoredItemSeedHub reward)
        {
            return reward.GetSafeItemSeeds().WhereSeedTypeOf<UserHonorItemSeed>(StoredItemType.Honor);
        }

        #endregion
        #region GameRight

        public static GameHyperlink ToGameHyperlink(this UserItem item)
        {
            return item.Seed.ToGameHyperlink();
        }

        /// <summary>
        /// Any seed other than UserGameRightItemSeed yields null, and the UserItem overload passes
        /// that null on; only the game type and server name are copied into the link.
        /// </summary>
        public static GameHyperlink ToGameHyperlink(this IUserItemSeed userGameRightItemSeed)
        {
            if (!(userGameRightItemSeed is UserGameRightItemSeed seed))
            {
                return null;
            }

            return new GameHyperlink
            {
                gameType = seed.GameType,
                serverName = seed.ServerName,
            };
        }

        /// <summary>
        /// Generated transitional items are appended before filtering, so they go through the same
        /// type and validity checks as stored items and compete with them under the same hyperlink
        /// key when the longest item is chosen.
        /// </summary>
        public static IEnumerable<UserItem> GetValidGameRights(this StoredItemHub info, GlobalDataCenter database, bool isContainsTransitionalPeriod = true)
        {
            return info.GetSafeItems().Concat(isContainsTransitionalPeriod ? GetTransitionalPeriodItems(database) : Enumerable.Empty<UserItem>())
                .WhereSeedTypeOf<UserGameRightItemSeed>(StoredItemType.GameRight)
                .Where(i => i.IsValid(database))
                .FindLongestItemForEachKey(ToGameHyperlink);
        }

        public static IEnumerable<UserGameRightItemSeed> GetGameRightSeeds(this StoredItemSeedHub reward)
        {
            return reward.GetSafeItemSeeds().WhereSeedTypeOf<UserGameRightItemSeed>(StoredItemType.GameRight);
        }

        /// <summary>
        /// Builds one game-right item per supported server, created now and limited to the time
        /// left in the transitional period. For example, end 10,000 ms and now 4,000 ms give items
        /// lasting 6,000 ms.
        /// </summary>
        public static IEnumerable<UserItem> GetTransitionalPeriodItems(GlobalDataCenter database)
        {
            var end = database.GameRightTransitionalPeriodEnd;
            var now = database.NowMsInPropSvr;
            var duration = end - now;
            // Once now reaches or passes the end, the period is over and no items are generated.
            if (duration <= 0)
            {
                return Enumerable.Empty<UserItem>();
            }

            return database.GameServers.KeyValues
                .Where(kv => GameLoader.IsSupportServerGame(kv.Key))
                .SelectMany(kv => kv.Value)
                .Select(server => new UserItem
                {
                    CreatedMs = now,
                    Seed = new UserGameRightItemSeed
                    {
                        RawType = StoredItemType.GameRight,
                        GameType = server.type,
                        ServerName = server.name,
                        LimitDurationMs = duration,
                    },
                });
        }
        #endregion

        #region GameAction

        /// <summary>
        /// Only game action seeds for the requested scene are considered, and the newest valid one
        /// supplies the action id.
        /// </summary>
        public static StoredGameAction GetValidGameAction(this StoredItemHub info, GlobalDataCenter database,
            StoredGameActionScene scene)
        {
            // A null hub or no matching item falls through to None rather than throwing.
            return info
                ?.GetSafeItems()
                .WhereSeedTypeOf<UserGameActionItemSeed>(StoredItemType.GameAction, seed => seed.GameActionSceneId == scene)
                .Where(item => item.IsValid(database))
                .FindNewestItemSeed<UserGameActionItemSeed>()
                ?.GameActionActionId ?? StoredGameAction.None;
        }

        #endregion

        #region Camera

        /// <summary>
        /// Camera choices are matched on CameraId before validity is checked, so each id resolves
        /// independently.
        /// </summary>
        public static CameraType GetValidCameraType(this StoredItemHub info, GlobalDataCenter db, CameraId id)
        {
            // A null hub or no valid camera choice for this id yields CameraType.None.
            return info
                ?.GetSafeItems()
                .WhereSeedTypeOf<UserCameraItemSeed>(StoredItemType.Camera, seed => seed.CameraId == id)
                .Where(c => c.IsValid(db))
                .FindNewestItemSeed<UserCameraItemSeed>()
                ?.CameraType ?? CameraType.None;
        }

        #endregion

        #region ChatRight

        /// <summary>
        /// Returns the first valid chat right in the order GetSafeItems gives, not the newest; the
        /// result is null if the hub is null or no item is valid.
        /// </summary>
        public static UserItem GetValidChatRight(this StoredItemHub info, GlobalDataCenter db)
        {
            return info
                ?.GetSafeItems()
                .WhereSeedTypeOf<UserSimpleItemSeed>(StoredItemType.ChatRight)
                .FirstOrDefault((item) => item.IsValid(db));
        }

        public static IEnumerable<UserSimpleItemSeed> GetChatRightSeeds(this StoredItemSeedHub reward)
        {
            return reward.GetSafeItemSeeds().WhereSeedTypeOf<UserSimpleItemSeed>(StoredItemType.ChatRight);
        }

        #endregion
    }

}
