/*
 * Supplies the regional voice clip names for this mahjong variant. Server win-type names are
 * mapped to fan clip names. Suit tile calls are looked up per speaker sex and tile category, with
 * a random pick between a single and a doubled clip name. Ranks outside the tables fall back to
 * the base dialect. The tables are built once in the constructor and only read afterwards.
 */
using System;
using Mahjong;
using System.Collections.Generic;
using GameBase;

namespace CSMJ.Room
{
    // ST- 四川麻将地区方言定义
    public class CSMJDialect : MahjongDialect
    {
        // 牌的[花色-牌值]映射
        private Dictionary<TileCategory, Dictionary<int, string[]>>[] _suitRankClipNames;

        public override string DefaultRegion {
            get { return "01"; }
        }

        /// <summary>
        /// Keys are the win-type names the server sends, for example "QingYiSe" gives "qingyise". A
        /// name missing here yields an empty fan name from GetFanName.
        /// </summary>
        private readonly Dictionary<string, string> _winTypeMap = new Dictionary<string, string> {
                {"LiuLiuShun", "66shun"},
                {"BanBanHu", "banbanhu"},
                {"ChaoHaoHuaQiQiaoDui", "chaohaohua"},
                {"DiHu", "dihu"},
                {"GangShangHua", "gangshangkaihua"},
                {"GangShangPao", "gangshangpao"},
                {"HaiDiLaoYue", "haidilaoyue"},
                {"HaoHuaQiQiaoDui", "haohua"},
                {"JiangJiangHu", "jiangjianghu"},
                {"PengPengHu", "pengpenghu"},   //碰碰胡又被叫做大对胡(DDH)
                {"QiangGangHu", "qianggang"},
                {"QingYiSe", "qingyise"},
                {"QiQiaoDui", "qiqiaodui"},
                {"QuanQiuRen", "quanqiuren"},
                {"QueYiSe", "queyise"},
                {"SanTong", "santong"},
                {"SiXi", "sixi"},
                {"TianHu", "tianhu"},
                {"YiZhiHua", "yizhihua"},
            };

        public CSMJDialect()
        {
            GenerateSuitRankMap();
        }

        // 生成[牌花色-牌值]映射
        private void GenerateSuitRankMap()
        {
            // The slot index is (int)TSex, so only sex values 0 and 1 are covered. Both slots hold
            // the same ranks and clip names.
            this._suitRankClipNames = new Dictionary<TileCategory, Dictionary<int, string[]>>[2];
            // Only Wan, Tiao and Zi have entries, and each lists only the ranks that have their
            // own clips. A category missing from the table makes the indexer in
            // GetSuitTileClipName throw KeyNotFoundException instead of falling back.
            this._suitRankClipNames[0] = new Dictionary<TileCategory, Dictionary<int, string[]>> {
                    {
                        TileCategory.Wan, new Dictionary<int, string[]> { // 万
                            {2, new string[]{"2", "22"}},
                            {4, new string[]{"4", "44"}},
                            {6, new string[]{"6", "66"}}
                        }
                    },
                    {
                        TileCategory.Tiao, new Dictionary<int, string[]> { // 条
                            {2, new string[]{"2", "22"}},
                            {4, new string[]{"4", "44"}},
                            {5, new string[]{"5", "55"}},
                            {8, new string[]{"8", "88"}},
                            {9, new string[]{"9", "99"}}
                        }
                    },
                    {
                        TileCategory.Zi, new Dictionary<int, string[]> { // 字
                            {1, new string[]{"1", "11"}},
                            {2, new string[]{"2", "22"}},
                            {3, new string[]{"3", "33"}},
                            {4, new string[]{"4", "44"}},
                            {7, new string[]{"7", "77"}},
                            {9, new string[]{"9", "99"}}
                        }
                    }
                };

            this._suitRankClipNames[1] = new Dictionary<TileCategory, Dictionary<int, string[]>> {
                    {
                        TileCategory.Wan, new Dictionary<int, string[]> { // 万
                            {2, new string[]{"2", "22"}},
                            {4, new string[]{"4", "44"}},
                            {6, new string[]{"6", "66"}}
                        }
                    },
                    {
                        TileCategory.Tiao, new Dictionary<int, string[]> { // 条
                            {2, new string[]{"2", "22"}},
                            {4, new string[]{"4", "44"}},
                            {5, new string[]{"5", "55"}},
                            {8, new string[]{"8", "88"}},
                            {9, new string[]{"9", "99"}}
                        }
                    },
                    {
                        TileCategory.Zi, new Dictionary<int, string[]> { // 字
                            {1, new string[]{"1", "11"}},
                            {2, new string[]{"2", "22"}},
                            {3, new string[]{"3", "33"}},
                            {4, new string[]{"4", "44"}},
                            {7, new string[]{"7", "77"}},
                            {9, new string[]{"9", "99"}}
                        }
                    }
                };
        }

        /// <summary>
        /// Returns the mapped clip name for a known server win type and an empty string for any
        /// other.
        /// </summary>
        protected override string GetFanName(string serverWinType)
        {
            if (_winTypeMap.ContainsKey(serverWinType))
                return _winTypeMap[serverWinType];
            return "";
        }

        protected override string GetSuitTileClipName(TileCategory category, int suitRank, TSex sex)
        {
            // Throws when sex is outside 0..1 or the category has no table. A listed category with
            // an unlisted rank, such as Wan 3, goes to the base implementation.
            Dictionary<int, string[]> ranks = _suitRankClipNames[(int) sex][category];
            if (!ranks.ContainsKey(suitRank))
                return base.GetSuitTileClipName(category, suitRank, sex);

            string[] names = ranks[suitRank];
            // 如果存在多个音频名称可选，则随机选择其一
            int rand = UnityEngine.Random.Range(0, names.Length);
            // Combines the category's enum name, such as Tiao, with the chosen name through the
            // base CombineClipPath.
            return CombineClipPath(false, category.ToString(), names[rand]);
        }
    }
}
