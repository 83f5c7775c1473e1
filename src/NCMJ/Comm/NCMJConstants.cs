/*
 * Turns a server hu-pai type key into its Chinese display name and returns an empty string for any
 * key not listed. NCMJResp calls it to name each parsed win style, keeping the raw key alongside.
 */
namespace NCMJ.Comm {
    public class NCMJConstants {
        public static string HuPaiType(string type) {
            switch (type) {
                case "JingDiao":
                    return "精钓";
                case "DaQiDui":
                    return "大七对";
                case "XiaoQiDui":
                    return "小七对";
                case "QiXingQiDui":
                    return "七星七对";
                case "ShiSanLan":
                    return "十三烂";
                case "QiXingShiSanLan":
                    return "七星十三烂";
                case "DeGuo":
                    return "德国";
                case "DeZhongDe":
                    return "德中德";
                default:
                    return "";
            }
        }
    }
}
