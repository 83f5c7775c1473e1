/*
 * Builds user item seeds from JSON: it reads "store/type" first, then maps the whole object into
 * the seed class for that type. Parsing goes through the given Parser. The type string is matched
 * against StoredItemType bind names, and each seed field is read from its CommField key.
 * EdnPullContent lists keyword forms of the keys these seeds read, along with further store and
 * entity keys.
 */
namespace Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed
{
    using System;
    using Nornerio.Bamboo.Extensions.HelperExtension;
    using Nornerio.Bamboo.Extensions.LitJsonExtension;
    using Nornerio.Bamboo.Parsers;
    using Nornerio.Bamboo.Parsers.JsonParser;
    using Nornerio.Bamboo.Prop.Data.Stored.Camera;
    using Nornerio.Bamboo.Prop.Data.Stored.GameAction;
    using LitJson;
    using Robertluo;

    public static class ExtendUserItemSeedHelper
    {
        /// <summary>
        /// The signature matches Parser.ParserDelegate&lt;T&gt;, so it can be passed to
        /// RegisterCustomParser. Returns null when "store/type" is missing, is not a string, or
        /// names no member.
        /// </summary>
        public static IUserItemSeed ParseJson(Parser parser, JsonData rawData)
        {
            if (!rawData.TryGetValue("store/type", out var sJsonData) || !sJsonData.IsString ||
                !parser.TryParse<StoredItemType>(sJsonData, out var storedItemType))
                return null;

            // Many visual types share UserSimpleItemSeed, which reads only id and name. Types not
            // listed reach default and yield null. E.g. a "store/type" naming halo maps the same
            // object as UserHaloItemSeed, which also reads level and description.
            switch (storedItemType)
            {
                case StoredItemType.Null:
                case StoredItemType.tableTopMat:
                case StoredItemType.tableTopImg:
                case StoredItemType.tableEdgeMat:
                case StoredItemType.tableEdgeImg:
                case StoredItemType.tableAtmosphere:
                case StoredItemType.clothesUpper:
                case StoredItemType.clothesLower:
                case StoredItemType.avatarHair:
                case StoredItemType.avatarFace:
                case StoredItemType.roomTheme:
                case StoredItemType.countdownTimer:
                case StoredItemType.chatRight:
                    // Parse swallows errors, so a malformed object gives null or a partly filled
                    // seed instead of an exception.
                    return parser.Parse<UserSimpleItemSeed>(rawData);
                case StoredItemType.camera:
                    return parser.Parse<UserCameraItemSeed>(rawData);
                case StoredItemType.gameAction:
                    return parser.Parse<UserGameActionItemSeed>(rawData);
                case StoredItemType.halo:
                    return parser.Parse<UserHaloItemSeed>(rawData);
                case StoredItemType.honor:
                    return parser.Parse<UserHonorItemSeed>(rawData);
                case StoredItemType.gameRight:
                    return parser.Parse<UserGameRightItemSeed>(rawData);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Built once at type initialization. It covers each CommField key used by the seed classes
        /// below, plus "store/type" and the bet-range, games, platforms and duration keys.
        /// </summary>
        public static Edn[] EdnPullContent { get; } =
        {
            EdnHelper.ParseKw("store/type"), EdnHelper.ParseKw("store/bet-range"),
            EdnHelper.ParseKw("store/games"), EdnHelper.ParseKw("store/platforms"),
            EdnHelper.ParseKw("entity/duration"), EdnHelper.ParseKw("store/name"),
            EdnHelper.ParseKw("store/description"), EdnHelper.ParseKw("appearance/level"),
            EdnHelper.ParseKw("store/id"), EdnHelper.ParseKw("camera/id"), EdnHelper.ParseKw("camera/type"), EdnHelper.ParseKw("game-action/scene"), EdnHelper.ParseKw("game-action/action"),
            EdnHelper.ParseKw("game/type"), EdnHelper.ParseKw("server/name")
        };
    }

    [Serializable]
    public class UserSimpleItemSeed : AUserItemSeed
    {
        [CommField("store/id")] public string Id;
        [CommField("store/name")] public string Name;
    }

    [Serializable]
    public class UserGameActionItemSeed : AUserItemSeed
    {
        /// <summary>
        /// Defaults to None when the key is missing or names no member; the same holds for the
        /// action field below.
        /// </summary>
        [CommField("game-action/scene", StoredGameActionScene.None)]
        public StoredGameActionScene GameActionSceneId;

        [CommField("game-action/action", StoredGameAction.None)]
        public StoredGameAction GameActionActionId;
    }

    [Serializable]
    public class UserHaloItemSeed : AUserItemSeed
    {
        [CommField("store/id")] public string Id;
        [CommField("appearance/level")] public long AppearanceLevel;
        [CommField("store/name")] public string Name;
        [CommField("store/description")] public string Desc;
    }

    [Serializable]
    public class UserHonorItemSeed : AUserItemSeed
    {
        [CommField("store/id")] public string Id;
        [CommField("store/name")] public string Name;
        [CommField("store/description")] public string Desc;
    }

    [Serializable]
    public class UserCameraItemSeed : AUserItemSeed
    {
        /// <summary>
        /// Both fields are enums parsed by bind name. With no fallback given, an unmatched name
        /// leaves the field at its default value.
        /// </summary>
        [CommField("camera/id")] public CameraId CameraId;
        [CommField("camera/type")] public CameraType CameraType;
    }

    [Serializable]
    public class UserGameRightItemSeed : AUserItemSeed
    {
        /// <summary>
        /// Parsed as an enum by bind name. It stays at its default when unmatched, since no
        /// fallback is given.
        /// </summary>
        [CommField("game/type")] public ServerGameType GameType;
        [CommField("server/name")] public string ServerName;
    }
}
