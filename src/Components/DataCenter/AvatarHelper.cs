/*
 * Helpers that decide whether a store reward fits the player's avatar gender, and that apply owned
 * wardrobe items to an AvatarItemSet. UpdateAvatarUsingStoreData maps each item's store type to an
 * avatar category and passes it to parseItem. parseItem validates the item, decodes its dotted id
 * into character, mesh and material, and writes the result into the set. Expired items can be
 * replaced by the category's default.
 */
using System.Linq;
using Components.Avatar;
using Components.UserStoreInfo;
using GameBase;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;

namespace Components.DataCenter
{
    public static class AvatarHelper
    {
        /// <summary>
        /// 是否是匹配展示的奖励
        /// target为非店内物品或者当前展示和target本身都是非性别替换类型
        /// target为性别改变物品则直接返回是否是对应性别的
        /// </summary>
        /// <param name="reward"></param>
        /// <param name="genderType"></param>
        /// <returns></returns>
        public static bool IsAvatarRewardMatchGender(this PropertyReward reward, StoredAvatarGenderType genderType)
        {
            // Rewards that are not direct-store items are always treated as matching.
            if (!reward.IsDirectStore())
                return true;
            // Only simple-seed avatar items are checked, because only those carry an id whose
            // prefix names a character.
            var avatarSeeds = reward.GetSafeItemSeeds()
                .Where(seed => seed.Type.IsAvatarItem())
                .WhereSeedTypeOf<UserSimpleItemSeed>();
            // With no such seeds the reward matches as well, so an empty seed list returns true.
            if (avatarSeeds.Any())
            {
                // A Female genderType selects the MaleYoung prefix, and any other value selects
                // FemaleYoung; every seed id must begin with that name.
                var chr = genderType == StoredAvatarGenderType.Female ? AvatarCharacter.MaleYoung : AvatarCharacter.FemaleYoung;
                var chrStr = chr.ToString();
                return avatarSeeds.All(avatarStoredItem => avatarStoredItem.Id.StartsWith(chrStr, System.StringComparison.Ordinal));
            }
            return true;
        }

        /// <summary>
        /// 是否是匹配展示的性别
        /// Male = 1,  Female = 2 自己定义的女主男主  -1 无区分性别 Boy = 3 女主 Girl = 4 男主
        /// </summary>
        /// <param name="reward"></param>
        /// <param name="genderType"></param>
        /// <returns></returns>
        public static bool IsGenderRewardMatchGender(this PropertyReward reward, StoredAvatarGenderType genderType)
        {
            // NonSex rewards match any gender; otherwise the reward's own avatarGender must equal
            // the requested one exactly.
            if (!reward.IsDirectStore() || reward.avatarGender == StoredAvatarGenderType.NonSex)
                return true;
            return reward.avatarGender == genderType;
        }

        /// <summary>
        /// 检查单个物品是否过期
        /// </summary>
        /// <param name="item"></param>
        /// <returns>true表示没过期</returns>
        public static bool StoredItemTimeValidationCheck(UserItem item)
        {
            // A null item counts as not expired, so callers get true.
            if (item == null)
                return true;
            return item.IsValid(App.database);
        }

        /// <summary>
        /// Returns true when at least one item changed the set. The |= below is not
        /// short-circuiting, so every item is still parsed after an earlier change.
        /// </summary>
        public static bool UpdateAvatarUsingStoreData(
            TSex gender, ref AvatarItemSet avatarItemSet, 
            System.Collections.Generic.IEnumerable<UserItem> avatarItems, 
            System.Func<UserItem, bool> validationChecker = null, bool clearIfInvalid = true)
        {
            var character = AvatarRuntime.GetCharacterBySex(gender);
            var itemSetChanged = false;
            foreach (var item in avatarItems)
            {
                itemSetChanged |= parseItem(item, character, storeItemType2AvatarCategory(item.Seed.Type), avatarItemSet, validationChecker, clearIfInvalid);
            }
            return itemSetChanged;
        }

        /// <summary>
        /// Returns whether itemSet was changed.
        /// </summary>
        private static bool parseItem(UserItem item, AvatarCharacter character, AvatarCategory category, AvatarItemSet itemSet, 
            System.Func<UserItem, bool> validationChecker, bool clearIfInvalid)
        {
            if (item == null)
                return false;
            // Without a supplied checker, the expiry check above is used.
            if (!(validationChecker ?? StoredItemTimeValidationCheck)(item))
            {
                // An invalid item resets its category to the character's default and reports a
                // change; with clearIfInvalid false the set is left alone and false is returned.
                if (clearIfInvalid)
                    itemSet.SetItem(AvatarItemSet.DefaultCategoryItem(category, AvatarRuntimeManager.Load(character)));
                return clearIfInvalid;
            }
            var simpleItemSeed = item.Seed as UserSimpleItemSeed;
            if (simpleItemSeed == null)
                return false;
            // Ids have the form character.mesh.material, e.g. "FemaleYoung.hair01.red" gives
            // meshId "hair01" and matId "red". Fewer than three parts, or any empty part, is
            // rejected, and parts after the third are ignored.
            var idSplit = simpleItemSeed.Id.Split('.');
            if (idSplit.Length < 3 || idSplit.Any(string.IsNullOrEmpty))
            {
                global::DebugWrapper.LogErrorFormat("#GlobalDataCenter# error: update storeinfo for character but parse id error!");
                return false;
            }
            // The first part must equal the character resolved from the sex, so items for the
            // other character are refused.
            if (idSplit[0] != character.ToString())
            {
                global::DebugWrapper.LogErrorFormat("#GlobalDataCenter# error: update storeinfo for character but gender dismatch!");
                return false;
            }
            var avatarItem = new AvatarItem
            {
                character = character,
                category = category,
                meshId = meshInfo2meshId(idSplit[1], category),
                matId = idSplit[2],
                remainTime = long.MaxValue
            };
            itemSet.SetItem(avatarItem);
            return true;
        }

        // 服务器传过来的皮肤类型要转换一下
        private static string meshInfo2meshId(string meshInfo, AvatarCategory category)
        {
            if (category == AvatarCategory.Skin)
            {
                // Replaces every "face" in the mesh part, e.g. "face01" becomes "skin01", and only
                // for the Skin category.
                return meshInfo.Replace("face", "skin");
            }

            return meshInfo;
        }

        private static AvatarCategory storeItemType2AvatarCategory(StoredItemType storedItemType)
        {
            if (storedItemType == StoredItemType.Wardrobe_Hair)
                return AvatarCategory.Hair;
            if (storedItemType == StoredItemType.Wardrobe_Face)
                return AvatarCategory.Skin;
            if (storedItemType == StoredItemType.Wardrobe_Clothes)
                return AvatarCategory.Cloth;
            if (storedItemType == StoredItemType.Wardrobe_Trousers)
                return AvatarCategory.Pants;
            // Store types other than the four wardrobe slots map to Unknown.
            return AvatarCategory.Unknown;
        }
    }
}
