/*
 * Turns JSON or EDN data into a concrete hyperlink. Each method reads the hyperlink/type value,
 * picks the matching class from the same list of thirteen type names, and lets the supplied parser
 * fill that class from the whole record. A missing, wrongly typed or unknown type value gives null
 * rather than throwing, while errors inside the parser's Parse call are not caught. A new
 * hyperlink class needs a case in both switches to be reachable from either format.
 */
using Nornerio.Bamboo.Extensions.LitJsonExtension;
using Nornerio.Bamboo.Prop.Data;
using LitJson;

namespace Nornerio.Bamboo.Hyperlink.Types
{
    /// <summary>
    /// 从任意数据源进行超链的反序列化
    /// </summary>
    public static class HyperlinkParser
    {
        public static IHyperlink ParseJson(
            Parsers.JsonParser.Parser parser,
            JsonData jsonData)
        {
            // The type key is read from the same object that is then parsed, so it sits beside the
            // hyperlink's own fields, e.g. {"hyperlink/type": "hyperlink.type/prop", "prop/id":
            // "p1"}.
            if (!jsonData.TryGetValue("hyperlink/type", out var typeJsonData))
            {
                return null;
            }
            // A type value that is not a string, such as a number, is treated like a missing one.
            if (!typeJsonData.IsString)
            {
                return null;
            }
            var type = typeJsonData.ToString();
            switch (type)
            {
                case "hyperlink.type/audio":
                    return parser.Parse<AudioHyperlink>(jsonData);
                case "hyperlink.type/text":
                    return parser.Parse<TextHyperlink>(jsonData);
                case "hyperlink.type/game":
                    return parser.Parse<GameHyperlink>(jsonData);
                case "hyperlink.type/user":
                    return parser.Parse<UserHyperlink>(jsonData);
                case "hyperlink.type/prop":
                    return parser.Parse<PropHyperlink>(jsonData);
                case "hyperlink.type/seed":
                    return parser.Parse<SeedHyperlink>(jsonData);
                case "hyperlink.type/prop-store":
                    return parser.Parse<StoreHyperlink>(jsonData);
                case "hyperlink.type/prop-package":
                    return parser.Parse<PropPackageHyperlink>(jsonData);
                case "hyperlink.type/record":
                    return parser.Parse<RecordHyperlink>(jsonData);
                case "hyperlink.type/message-sender":
                    return parser.Parse<MessageSenderHyperlink>(jsonData);
                case "hyperlink.type/message-contents":
                    return parser.Parse<MessageContentsHyperlink>(jsonData);
                case "hyperlink.type/game-skill":
                    return parser.Parse<GameSkillHyperlink>(jsonData);
                case "hyperlink.type/url":
                    return parser.Parse<UrlHyperlink>(jsonData);
            }

            return null;
        }

        /// <summary>
        /// Built once and reused: a one-step key path for GetIn that holds the hyperlink/type
        /// keyword.
        /// </summary>
        private static readonly Robertluo.Edn[] GetInEdnKey = new[]{EdnHelper.ToKw("hyperlink/type")};
        
        public static IHyperlink ParseEdn(
            Parsers.EdnParser.Parser parser,
            Robertluo.Edn edn)
        {
            // Only an EDN map can carry the type key; lists, vectors and scalars give null.
            if (!(edn is Robertluo.Edn.EMap eMap)) {return null;}
            var typeEdn = eMap.GetIn(GetInEdnKey);
            // The type must be an EDN keyword, not a string as in the JSON form.
            if (!typeEdn.IsEKeyword) {return null;}
            // A keyword prints with a leading colon, so :hyperlink.type/audio becomes
            // hyperlink.type/audio and matches the same case labels as ParseJson.
            var type = typeEdn.ToString().Substring(1);
            switch (type)
            {
                case "hyperlink.type/audio":
                    return parser.Parse<AudioHyperlink>(edn);
                case "hyperlink.type/text":
                    return parser.Parse<TextHyperlink>(edn);
                case "hyperlink.type/game":
                    return parser.Parse<GameHyperlink>(edn);
                case "hyperlink.type/user":
                    return parser.Parse<UserHyperlink>(edn);
                case "hyperlink.type/prop":
                    return parser.Parse<PropHyperlink>(edn);
                case "hyperlink.type/seed":
                    return parser.Parse<SeedHyperlink>(edn);
                case "hyperlink.type/prop-store":
                    return parser.Parse<StoreHyperlink>(edn);
                case "hyperlink.type/prop-package":
                    return parser.Parse<PropPackageHyperlink>(edn);
                case "hyperlink.type/record":
                    return parser.Parse<RecordHyperlink>(edn);
                case "hyperlink.type/message-sender":
                    return parser.Parse<MessageSenderHyperlink>(edn);
                case "hyperlink.type/message-contents":
                    return parser.Parse<MessageContentsHyperlink>(edn);
                case "hyperlink.type/game-skill":
                    return parser.Parse<GameSkillHyperlink>(edn);
                case "hyperlink.type/url":
                    return parser.Parse<UrlHyperlink>(edn);
            }

            return null;
        }
    }
}
