/*
 * Turns prop reward data into short display names and tells whether a reward can be previewed.
 * Type-level labels come from the two GetRewardName overloads. GetName builds a concrete name for
 * one PropertyReward from its amounts, its gender and honor experience, and the item names
 * gathered from its item seeds. GetStoredItemType reduces a reward to the type of its first item
 * seed, which IsPreviewable matches against RewardPreviewConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using UnityEngine;

using Components.RewardPreview;

namespace Components.Prop.Extension
{
    public static class PropertyRewardExtension
    {
        public const string GenderRewardName = "性别";
        public const string HonorExperienceRewardName = "荣誉经验";

        /// <summary>
        /// Gives a category label per reward type. USER_ITEM and USER_ITEMS are not listed, so they
        /// fall to the unknown label.
        /// </summary>
        public static string GetRewardName(this PropertyRewardType type)
        {
            switch (type)
            {
                case PropertyRewardType.GEM:
                    return "宝石";
                case PropertyRewardType.PREDICTION:
                    return "悟性";
                case PropertyRewardType.REAL_THING:
                    return "实物";
                case PropertyRewardType.PHONE:
                    return "话费";
                case PropertyRewardType.TASK:
                    return "任务";
                case PropertyRewardType.ENVELOPE:
                    return "红包";
                case PropertyRewardType.ALIAS:
                    return "别名";
                case PropertyRewardType.EXPERIENCE:
                    return "经验";
                case PropertyRewardType.NEST_RANDOM:
                    return "随机奖励";
                case PropertyRewardType.NEST:
                    return "嵌套";
                default:
                    return "未知";
            }
        }

        /// <summary>
        /// Gives a label per stored item category. TABLE_FRAME and TABLE_FRAME_TEXTURE share one
        /// label, and any unlisted type gets the generic item label.
        /// </summary>
        public static string GetRewardName(this StoredItemType type)
        {
            switch (type)
            {
                case StoredItemType.TABLE_TOP:
                    return "桌面";
                case StoredItemType.TABLE_TOP_TEXTURE:
                    return "桌纹";
                case StoredItemType.TABLE_FRAME:
                case StoredItemType.TABLE_FRAME_TEXTURE:
                    return "桌边";
                case StoredItemType.ATMOSPHERIC_LIGHT:
                    return "气氛";
                case StoredItemType.TOP_DRESS:
                    return "上装";
                case StoredItemType.UNDER_DRESS:
                    return "下装";
                case StoredItemType.HAIR_STYLE:
                    return "发型";
                case StoredItemType.HAIR_FACE:
                    return "脸型";
                case StoredItemType.HAIR_HALO:
                    return "光环";
                case StoredItemType.HONOR:
                    return "荣誉称号";
                default:
                    return "物品";
            }
        }

        /// <summary>
        /// Prefers the Name carried by the seed's concrete class. It falls back to a category label
        /// when the seed is not that class or its Name is null. Halo and honor seeds are tested
        /// against their own classes, and the rest against UserSimpleItemSeed.
        /// </summary>
        private static string GetUserItemRewardName(this IUserItemSeed seed)
        {
            switch (seed.Type)
            {
                case StoredItemType.USER_GAME_ACTION:
                    return "游戏动作";
                case StoredItemType.USER_CAMERA:
                    return "新镜头";
                case StoredItemType.HAIR_HALO:
                    return (seed as UserHaloItemSeed)?.Name ?? "光环";
                case StoredItemType.HONOR:
                    return (seed as UserHonorItemSeed)?.Name ?? "称号";
                case StoredItemType.INVITE_TOOL:
                    // An invite tool is named by turning its seed into a game hyperlink; a null
                    // hyperlink gives the fallback label.
                    var hyperlink = Components.UserStoreInfo.ExtendStoredItemHub.ToGameHyperlink(seed);
                    return hyperlink?.ToFriendlyName() ?? "游戏钥匙";

                case StoredItemType.TABLE_TOP:
                case StoredItemType.TABLE_TOP_TEXTURE:
                case StoredItemType.TABLE_FRAME:
                case StoredItemType.TABLE_FRAME_TEXTURE:
                case StoredItemType.HUMAN_SHAPE_TEXT:
                case StoredItemType.TABLE_DECORATION:
                case StoredItemType.ATMOSPHERIC_LIGHT:
                    return (seed as UserSimpleItemSeed)?.Name ?? "新主场";
                case StoredItemType.TOP_DRESS:
                case StoredItemType.UNDER_DRESS:
                case StoredItemType.HAIR_STYLE:
                case StoredItemType.HAIR_FACE:
                    return (seed as UserSimpleItemSeed)?.Name ?? "新形象";
                case StoredItemType.USER_EMOTICON:
                    return (seed as UserSimpleItemSeed)?.Name ?? "畅聊工具";
                case StoredItemType.UNKNOWN_TYPE:
                    return (seed as UserSimpleItemSeed)?.Name ?? "未知物体";
                default:
                    return "未知物体";
            }
        }

        /// <summary>
        /// Unlike GetRewardName, this reads the reward's own values, such as amounts and item
        /// names, to build the text.
        /// </summary>
        public static string GetName(this PropertyReward propReward)
        {
            var type = propReward.type;
            switch (type)
            {
                case PropertyRewardType.PREDICTION:
                    return $"{propReward.wuxingAmount}悟性";

                case PropertyRewardType.GEM:
                    return $"{propReward.gemAmount}宝石";

                case PropertyRewardType.USER_ITEM:
                case PropertyRewardType.USER_ITEMS:
                {
                    // The HashSet drops duplicate names, so two seeds with the same name give one
                    // entry. HashSet enumeration order is unspecified, so the joined names need
                    // not follow the seed order.
                    var rewardNames = new HashSet<string>();
                    if (propReward.avatarGender != StoredAvatarGenderType.UNKNOWN)
                    {
                        rewardNames.Add(
                            propReward.avatarGender == StoredAvatarGenderType.WOMAN ? "女性角色" : "男性角色");
                    }
                    if (propReward.honorExperience > 0L)
                    {
                        rewardNames.Add($"{propReward.honorExperience}{HonorExperienceRewardName}");
                    }
                    foreach (var seed in propReward.GetSafeItemSeeds())
                        rewardNames.Add(GetUserItemRewardName(seed));

                    var joinedRewardName = Formatter.FormatEnumerable(rewardNames, _ => _, ",", "", "");
                    // With no gender, no honor experience and no seeds, the set is empty and the
                    // unknown-item label is returned.
                    return rewardNames.Count > 0 ? joinedRewardName : "未知物品";
                }

                case PropertyRewardType.REAL_THING:
                    return propReward.realDescription ?? "实物奖励";
                case PropertyRewardType.PHONE:
                    // Amounts are stored in hundredths and shown with at most two decimals, so
                    // 1050 gives 10.5 and 1000 gives 10.
                    return $"{propReward.phoneRedeemAmout/100.0:0.##}元话费卡";
                case PropertyRewardType.TASK:
                    return $"{propReward.taskDescription}任务";
                case PropertyRewardType.NEST_RANDOM:
                    return "随机奖励";
                case PropertyRewardType.NEST:
                    return propReward.seed?.name ?? "未知道具";
                case PropertyRewardType.ENVELOPE:
                    return $"{propReward.redPacketAmount/100.0:0.##}元红包";
                case PropertyRewardType.ALIAS:
                    return $"别名";
                case PropertyRewardType.EXPERIENCE:
                {
                    // The experience game is turned into a game sign to look up its config. With
                    // no config, the game-name part is empty, so an amount of 30 shows as just the
                    // number and the experience label.
                    var gameSign = Common.GameSigns.GetGameSign(propReward.experienceGame);
                    var config = GameConfig.Instance().GetConfig(gameSign);
                    return $"{config?.ShortGameName}{propReward.experienceAmount}经验";
                }
                default:
                    return "未知奖励";
            }
        }

        public static StoredItemType GetStoredItemType(this PropertyReward reward)
        {
            // Only the first item seed counts; a reward with no seeds reports UNKNOWN_TYPE.
            return reward.GetSafeItemSeeds().FirstOrDefault()?.Type ?? StoredItemType.UNKNOWN_TYPE;
        }

        public static bool IsPreviewable(this PropertyReward reward)
        {
            // Without a loaded preview config, nothing is previewable. Otherwise, any config entry
            // whose type matches the reward's first-seed type makes the reward previewable.
            if (RewardPreviewConfig.Instance == null)
                return false;
            return RewardPreviewConfig.Instance.configs.Any(x => x.type == reward.GetStoredItemType());
        }
    }
}
