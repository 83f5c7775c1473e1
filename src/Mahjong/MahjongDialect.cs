/*
 * Loads mahjong voice clips from Resources for one dialect. Paths are built under the Mahjong root
 * from a region, the speaker's sex and a clip name. A subclass supplies the fan-name mapping and
 * may override the default region, the region list and the action clip names. Each public getter
 * first tries a path under the caller's resolved region, then falls back to the same path under
 * DefaultRegion, and returns null only when both loads fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameBase;
using UnityEngine;

namespace Mahjong
{
    public abstract class MahjongDialect
    {
        public const string AUDIO_RES_ROOT = "Mahjong";
        /// <summary>
        /// Indexed by (int)TSex: value 0 maps to "woman" and value 1 to "man".
        /// </summary>
        public readonly string[] sexDirs = new string[] { "woman", "man" };

        abstract protected string GetFanName(string serverWinType);

        public virtual string DefaultRegion
        {
            get { return "00"; }
        }

        /// <summary>
        /// 每个方言由自身决定支持哪些地区
        /// </summary>
        public virtual string[] ValidRegions
        {
            get
            {
                return new string[]
                {
                    "01", "0102", "0103",
                    "0104", "0107", "0109",
                    "0110", "0111", "0112",
                    "0113", "0114", "0115",
                    "0116", "0117", "0121"
                };
            }
        }

        /// <summary>
        /// Builds a new dictionary on every read. GetActionClip indexes it directly, so an action
        /// type missing here throws KeyNotFoundException.
        /// </summary>
        public virtual Dictionary<MahjongActionVocalType, string[]> ActionVocals
        {
            get
            {
                var ret = new Dictionary<MahjongActionVocalType, string[]>();
                ret.Add(MahjongActionVocalType.Eat, new string[] { "11", "12", "13" });
                ret.Add(MahjongActionVocalType.Peng, new string[] { "21", "22", "23" });
                ret.Add(MahjongActionVocalType.Gang, new string[] { "31", "32", "33" });
                ret.Add(MahjongActionVocalType.Bu, new string[] { "4" });
                ret.Add(MahjongActionVocalType.Hu, new string[] { "win11", "win12" });
                ret.Add(MahjongActionVocalType.Zimo, new string[] { "win21", "win22" });
                return ret;
            }
        }

        /// <summary>
        /// Only the suit branch uses sex. Any other category returns an empty name, which leaves
        /// the final path ending in "/".
        /// </summary>
        protected string GetTileClipName(Tile tile, TSex sex)
        {
            switch (tile.Category)
            {
                case TileCategory.Tong: case TileCategory.Tiao: case TileCategory.Wan:
                    return GetSuitTileClipName(tile.Category, tile.SuitRank, sex);
                case TileCategory.East: case TileCategory.South: case TileCategory.West: case TileCategory.North:
                    return GetWindClipName(tile.Code);
                case TileCategory.Zhong: case TileCategory.Fa: case TileCategory.Bai:
                    return GetJianClipName(tile.Code);
                default:
                    return "";
            }
        }

        protected virtual string GetSuitTileClipName(TileCategory category, int suitRank, TSex sex)
        {
            return CombineClipPath(false, category.ToString(), suitRank.ToString());
        }

        /// <summary>
        /// Consecutive codes map to steps of three: code 28 gives "Feng/0", 29 gives "Feng/3" and
        /// 31 gives "Feng/9".
        /// </summary>
        string GetWindClipName(int tileCode)
        {
            return CombineClipPath(false, "Feng", ((tileCode - 28) * 3).ToString());
        }

        /// <summary>
        /// Works like the wind mapping but offset by 32: code 32 gives "Jian/0" and 33 gives
        /// "Jian/3".
        /// </summary>
        string GetJianClipName(int tileCode)
        {
            return CombineClipPath(false, "Jian", ((tileCode - 32) * 3).ToString());
        }

        /// <summary>
        /// Only isRoot adds the Mahjong folder, so the root appears exactly once. For example,
        /// (true, "0102", "man", "Wan/5") gives "Mahjong/0102/man/Wan/5".
        /// </summary>
        protected string CombineClipPath(bool isRoot, params string[] paths)
        {
            var raw = string.Join("/", paths);
            return isRoot
                ? string.Format("{0}/{1}", AUDIO_RES_ROOT, raw)
                : raw;
        }


        protected string GetSexDir(TSex sex)
        {
            return sexDirs[(int)sex];
        }

        /// <summary>
        /// An exact match is returned unchanged. Otherwise the first listed region that prefixes
        /// the code wins, in list order, so "0199" becomes "01". The prefix test uses the current
        /// culture and ignores case. Null, or no match, gives DefaultRegion.
        /// </summary>
        protected string GetRegionDir(string regionId)
        {
            if (ValidRegions.Contains(regionId))
            {
                return regionId;
            }

            var ret = DefaultRegion;
            if (regionId != null)
            {
                foreach (var validRegion in ValidRegions)
                {
                    if (regionId.StartsWith(validRegion, StringComparison.CurrentCultureIgnoreCase))
                    {
                        ret = validRegion;
                        break;
                    }
                }
                if (string.IsNullOrEmpty(ret))
                {
                    ret = DefaultRegion;
                }
            }

            return ret;
        }

        protected bool TryGetClip(string path, out AudioClip clip)
        {
            clip = Resources.Load<AudioClip>(path);
            return clip != null;
        }

        /// <summary>
        /// The default getter runs only if the preferred load fails, so the fallback path is built
        /// only when it is needed.
        /// </summary>
        protected AudioClip GetClipByPath(Func<string> preferPathGetter, Func<string> defaultPathGetter)
        {
            AudioClip clip;
            if (!TryGetClip(preferPathGetter(), out clip) && !TryGetClip(defaultPathGetter(), out clip))
            {
                clip = null;
            }
            return clip;
        }

        /// <summary>
        /// Unlike the tile, action and trash-talk getters, this path puts the sex folder before the
        /// region folder.
        /// </summary>
        protected AudioClip GetPlayerVocalClip(string clipName, TSex sex, string regionId)
        {
            return GetClipByPath(() => CombineClipPath(true, GetSexDir(sex), GetRegionDir(regionId), clipName),
                    () => CombineClipPath(true, GetSexDir(sex), DefaultRegion, clipName));
        }

        /// <summary>
        /// Fan paths have no sex folder; they take the form region/Fan/name.
        /// </summary>
        public AudioClip GetFanClip(string serverWinType, string regionId)
        {
            var fanName = GetFanName(serverWinType);
            return GetClipByPath(() => CombineClipPath(true, GetRegionDir(regionId), "Fan", fanName),
                    () => CombineClipPath(true, DefaultRegion, "Fan", fanName));
        }

        public AudioClip GetTileClip(Tile tile, TSex sex, string regionId)
        {
            var tileClipName = GetTileClipName(tile, sex);

            return GetClipByPath(() => CombineClipPath(true, GetRegionDir(regionId), GetSexDir(sex), tileClipName),
                    () => CombineClipPath(true, DefaultRegion, GetSexDir(sex), tileClipName));
        }

        public AudioClip GetActionClip(MahjongActionVocalType type, TSex sex, string regionId)
        {
            var actionClipNames = ActionVocals[type];
            // Random.Range with int arguments excludes the upper bound, so any listed name can be
            // picked. For example, Eat picks one of "11", "12" or "13".
            var pick = UnityEngine.Random.Range(0, actionClipNames.Length);
            var actionClipName = actionClipNames[pick];

            return GetClipByPath(() => CombineClipPath(true, GetRegionDir(regionId), GetSexDir(sex), "Operator", actionClipName),
                    () => CombineClipPath(true, DefaultRegion, GetSexDir(sex), "Operator", actionClipName));
        }

        public AudioClip GetTrashTalkClip(string talkId, TSex sex, string regionId)
        {
            return GetClipByPath(() => CombineClipPath(true, GetRegionDir(regionId), GetSexDir(sex), "xianhua", talkId),
                    () => CombineClipPath(true, DefaultRegion, GetSexDir(sex), "xianhua", talkId));
        }
    }
}
