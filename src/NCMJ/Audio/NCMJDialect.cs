/*
 * Supplies clip naming for this variant's voices. It maps action vocals to clip name variants,
 * names a default region and the valid ones, maps server win types to fan clip names, and
 * overrides suited-tile clip names for a few ranks per suit. Fan clip paths are built for the
 * player's region and, as a second option, for the default region. The suit-rank table is built
 * once in the constructor and indexed by sex.
 */
using System.Collections.Generic;
using Mahjong;
using UnityEngine;

namespace NCMJ.Audio
{
    public class NCMJDialect : MahjongDialect
    {
        /// <summary>
        /// One dictionary per sex value, keyed by tile category and then rank, giving the clip name
        /// variants for ranks that have their own clips.
        /// </summary>
        private Dictionary<TileCategory, Dictionary<int, string[]>>[] _suitRankClipNames;

        public override Dictionary<MahjongActionVocalType, string[]> ActionVocals
        {
            get
            {
                // A new dictionary is built on every get, so a caller that changes it does not
                // affect later reads.
                var map = new Dictionary<MahjongActionVocalType, string[]>();
                map.Add(MahjongActionVocalType.Eat, new string[] { "chi" });
                map.Add(MahjongActionVocalType.Peng, new string[] { "peng1", "peng2" });
                map.Add(MahjongActionVocalType.Gang, new string[] { "gang1", "gang2" });
                map.Add(MahjongActionVocalType.Hu, new string[] { "hu1", "hu2" });
                map.Add(MahjongActionVocalType.Zimo, new string[] { "zimo1", "zimo2" });
                return map;
            }
        }

        public override string DefaultRegion
        {
            get
            {
                return "0801";
            }
        }

        public override string[] ValidRegions
        {
            get
            {
                return new string[] { "0801", "0805", "0812" };
            }
        }

        public NCMJDialect()
        {
            GenerateSuitRankMap();
        }

        private void GenerateSuitRankMap()
        {
            this._suitRankClipNames = new Dictionary<TileCategory, Dictionary<int, string[]>>[2];
            this._suitRankClipNames[0] = new Dictionary<TileCategory, Dictionary<int, string[]>> {
                {TileCategory.Wan, new Dictionary<int, string[]> { { 2, new string[] { "2", "22" } }} },
                {TileCategory.Tiao, new Dictionary<int, string[]> { {5, new string[] { "5", "55" } } ,{7, new string[] { "7", "77" }} }},
                {TileCategory.Tong, new Dictionary<int, string[]> { {2, new string[] { "2", "22" }}, {4, new string[] { "4", "44"} }} },
            };

            this._suitRankClipNames[1] = new Dictionary<TileCategory, Dictionary<int, string[]>> {
                {TileCategory.Wan, new Dictionary<int, string[]> { { 2, new string[] { "2", "22" } }} },
                {TileCategory.Tiao, new Dictionary<int, string[]> { {5, new string[] { "5", "55" } } ,{7, new string[] { "7", "77" }} }},
                {TileCategory.Tong, new Dictionary<int, string[]> { {2, new string[] { "2", "22" }}, {4, new string[] { "4", "44"} }} },
            };
        }

        private readonly Dictionary<string, string> _winTypeMap = new Dictionary<string, string>() {
            {"QiangGang", "qianggang"},
            {"GangKai", "gangkai"},
            {"TianHu", "tianhu"},
            {"DiHu", "dihu"},
        };

        /// <summary>
        /// Server win types missing from the map give an empty name instead of throwing.
        /// </summary>
        protected override string GetFanName(string serverWinType)
        {
            if (_winTypeMap.ContainsKey(serverWinType))
            {
                return _winTypeMap[serverWinType];
            }
            return "";
        }

        public AudioClip GetFanClipBySex(string serverWinType, GameBase.TSex sex, string regionId)
        {
            var fanName = GetFanName(serverWinType);
            // Two path builders are passed, the regional path first and the default-region path
            // second, both with the same sex folder and fan name.
            return GetClipByPath(
                () =>
                {
                    return CombineClipPath(true, GetRegionDir(regionId), GetSexDir(sex), "Fan", fanName);
                },
                () =>
                {
                    return CombineClipPath(true, DefaultRegion, GetSexDir(sex), "Fan", fanName);
                });
        }

        protected override string GetSuitTileClipName(TileCategory category, int suitRank, GameBase.TSex sex)
        {
            // Both lookups expect the sex value to index the two-slot array and the category to be
            // Wan, Tiao or Tong; any other category throws KeyNotFoundException.
            var map = _suitRankClipNames[(int)sex][category];
            // Ranks with no entry, such as Wan 5, fall back to the base naming.
            if (!map.ContainsKey(suitRank))
            {
                return base.GetSuitTileClipName(category, suitRank, sex);
            }
            var names = map[suitRank];
            // Range with int bounds excludes the upper bound, so for Tiao 5 this picks "5" or "55"
            // with equal chance and returns the path joined from "Tiao" and that name.
            int rand = UnityEngine.Random.Range(0, names.Length);
            return CombineClipPath(false, category.ToString(), names[rand]);
        }
    }
}
