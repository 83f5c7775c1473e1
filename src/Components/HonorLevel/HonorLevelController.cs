/*
 * Turns a raw honor level into counts per sign type as base-SignStep digits, and bundles user prop
 * info with those counts into the HonorLevelModel that AvatarHonorLevelView compares between
 * calls.
 */
namespace Components.HonorLevel
{
    public static class HonorLevelController
    {
        public const int SignTypeCount = 3;
        public const int SignStep = 5;

        public static HonorLevelModel GetHonorLevelModel(this Nornerio.Bamboo.Prop.Data.UserPropInfo info)
        {
            return new HonorLevelModel(info, GetLevelSign(info.honorLevel));
        }

        /// <summary>
        /// Every entry but the last is a base-5 digit, lowest first; the last keeps the remaining
        /// quotient without limit. Level 37: 37 % 5 = 2, then 7 % 5 = 2, then 1, giving [2, 2, 1].
        /// </summary>
        public static long[] GetLevelSign(long level)
        {
            var levelSigns = new long[SignTypeCount];
            for (var i = 0; i < levelSigns.Length - 1; i++)
            {
                levelSigns[i] = level % SignStep;
                level /= SignStep;
            }

            levelSigns[levelSigns.Length - 1] = level;
            return levelSigns;
        }
    }

    public class HonorLevelModel
    {
        public readonly string Username;
        public readonly long Level;
        public readonly long Exp;

        public readonly long ExpToUpgrade;

        // 从低到高级的符号数量
        public readonly long[] LevelSigns;

        public HonorLevelModel(Nornerio.Bamboo.Prop.Data.UserPropInfo info, long[] levelSigns)
        {
            Username = info.userName;
            Level = info.honorLevel;
            Exp = info.honorExperience;
            ExpToUpgrade = info.honorExpToUpgrade;
            LevelSigns = levelSigns;
        }
    }
}
