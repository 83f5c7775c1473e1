/*
 * Derives the string keys that PropAndRewardObjectConfig looks up in its prefab tables. A property
 * uses its appearance body, replacing the after-use marker with a key taken from its after-use
 * hyperlink, and without a body it borrows the key of its first reward. A reward uses its explicit
 * rewardAppr or else a key chosen by reward type. Store rewards inspect their honor experience,
 * avatar gender and item seeds. A null result sends the config to its unknown appearance.
 */
using System;
using Nornerio.Bamboo.EDN;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using UnityEngine;

namespace Components.Prop
{
    using Nornerio.Bamboo.Utils;

    public static class PropAppearance
    {
        class SpecialAppr
        {
            /// <summary>
            /// Marker body value meaning the key should come from the prop's afterUse hyperlink.
            /// </summary>
            public const string FromAfterUse = "appearance.body/from-after-use";
        }

        public static string GetAppr(this Property prop)
        {
            if (prop == null)
                return null;
            var appr = prop.Appearance.Body;
            if (!string.IsNullOrEmpty(appr))
            {
                return ParseAppr(prop, appr);
            }

            // Without a body the first reward decides, with seed appearances turned off, so a seed
            // reward with no rewardAppr yields null.
            return !prop.rewards.IsNullOrEmpty() ? prop.rewards[0].GetAppr(false) : default;
        }

        private static string ParseAppr(Property prop, string appr)
        {
            if (appr == SpecialAppr.FromAfterUse)
            {
                // Only a GameHyperlink produces a key, and for any other hyperlink the marker
                // string itself is returned.
                return GetApprFromHyperlink(prop.afterUse) ?? appr;
            }

            return appr;
        }

        public static string GetApprFromHyperlink(IHyperlink hyperlink)
        {
            switch (hyperlink)
            {
                case GameHyperlink _:
                    return "GameHyperlink";
                default:
                    return null;
            }
        }

        public static string GetShellAppr(this Property prop)
        {
            if (prop == null)
                return null;

            // An explicit shell key wins, and otherwise the key is derived from the prop.
            return prop.Appearance.Shell ?? GetShellApprFromAppr(prop);
        }

        static string GetShellApprFromAppr(Property prop)
        {
            return null;
        }

        public static string GetAppr(this PropertyReward reward, bool useSeedAppr = true)
        {
            // An explicit rewardAppr overrides every type-based key.
            if (!string.IsNullOrEmpty(reward.rewardAppr))
            {
                return reward.rewardAppr;
            }

            switch (reward.type)
            {
                case PropertyRewardType.Seed:
                    // GetAppr(Property) passes false here, so a seed reward gives no key for its
                    // prop.
                    if (!useSeedAppr)
                    {
                        return null;
                    }

                    return GetAppr(reward.seed);
                case PropertyRewardType.Goods:
                    return "goods";
                case PropertyRewardType.TelephoneCharge:
                    return "telephoneCharge";
                case PropertyRewardType.Task:
                    // Single-game tasks pick a key by game type, and every other task type falls
                    // back to "task".
                    if (reward.taskType == PropertyTaskType.SingleGame)
                    {
                        switch (reward.taskGameType)
                        {
                            case PropertyTaskGameType.MsxyNormal:
                                return "msxy_easy";
                            case PropertyTaskGameType.MsxyDevil:
                                return "msxy_devil";
                            default:
                                return "singleGame";
                        }
                    }

                    return "task";
                case PropertyRewardType.LotteryGenerator:
                    return "dice";
                case PropertyRewardType.Sign:
                    return "sign";
                case PropertyRewardType.Currency:
                    return "gem1";
                case PropertyRewardType.RedPacket:
                    return "redPacket";
                case PropertyRewardType.StoreItem:
                case PropertyRewardType.StoreItemGroup:
                    return GetStoreAppr(reward);
                case PropertyRewardType.NickName:
                    return "nickName";
                case PropertyRewardType.BattlePassEpLevel:
                    return "JingYanDaoJu";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Checks run in priority order: positive honor experience first, then avatar gender, then
        /// the first item seed whose type maps to a key.
        /// </summary>
        public static string GetStoreAppr(StoredItemSeedHub reward)
        {
            if (reward.honorExperience > 0)
                return "RongYuJingYan";
            if (reward.avatarGender == StoredAvatarGenderType.Female)
                return "avatarGenderFemale";
            if (reward.avatarGender == StoredAvatarGenderType.Male)
                return "avatarGenderMale";

            foreach (var seed in reward.GetSafeItemSeeds())
            {
                switch (seed.Type)
                {
                    // This break only leaves the switch, so Unknown seeds, and types not listed,
                    // let the loop go on to the next seed.
                    case StoredItemType.Unknown:
                        break;
                    case StoredItemType.MapLookAndFeel:
                        return "ZhuoMianCaiLiao";
                    case StoredItemType.MapPattern:
                        return "ZhuoMianHuaWen";
                    case StoredItemType.VoxRockAndFeel:
                    case StoredItemType.MonoRockAndFeel:
                        return "ZhuoKuangCaiLiao";
                    case StoredItemType.BottleBead:
                        return "bottle";
                    case StoredItemType.PhotoFrame:
                        // Returns the seed's own Id as the key. If the seed is not a
                        // UserSimpleItemSeed it returns null at once, without checking later
                        // seeds.
                        return (seed as UserSimpleItemSeed)?.Id;
                    case StoredItemType.ThemePhotoFrame:
                        return "themePhotoFrame";
                    case StoredItemType.AvatarFace:
                        return "avatarFace";
                    case StoredItemType.AvatarSuit:
                    case StoredItemType.AvatarPendants:
                    case StoredItemType.AvatarHats:
                        return "avatarBox";
                    case StoredItemType.AvatarHalo:
                        return "Halo_waiguan_dasheng_jin";
                    case StoredItemType.GameAction:
                        // Joins the scene and action ids with a dot, so scene 3 and action 7 give
                        // "3.7". Other seed classes continue the loop.
                        if (seed is UserGameActionItemSeed userGameActionItem)
                            return $"{userGameActionItem.GameActionSceneId}.{userGameActionItem.GameActionActionId}";
                        break;
                    case StoredItemType.HonorExperience:
                        return "honor";
                    case StoredItemType.Charm:
                        return "yaojing";
                    case StoredItemType.Letter:
                        return "Letter";
                    case StoredItemType.GameTicket:
                        return "gameKey";
                }
            }

            return null;
        }
    }
}
