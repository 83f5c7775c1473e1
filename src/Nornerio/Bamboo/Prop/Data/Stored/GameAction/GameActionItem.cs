/*
 * Game-action item and its seed, both exposing the scene and the action. Parser fills the seed's
 * fields from the "game-action/..." keys. Each field falls back to None when its key is missing or
 * names no member. The item forwards to its held seed, so its values always follow that seed.
 */
namespace Nornerio.Bamboo.Prop.Data.Stored.GameAction
{
    using System.Diagnostics.CodeAnalysis;
    using Nornerio.Bamboo.Extensions.HelperExtension;
    using Nornerio.Bamboo.Parsers;
    using Nornerio.Bamboo.Prop.Data.Stored;

    [System.Serializable]
    [ExcludeFromCodeCoverage]
    public class GameActionItem : ALimitedItemFromSeed<GameActionItemSeed>, IGameActionItem, ILimitation
    {
        public StoredGameActionScene GameActionSceneId => seed.gameActionSceneId;
        public StoredGameAction GameActionActionId => seed.gameActionActionId;
    }

    [System.Serializable]
    [ExcludeFromCodeCoverage]
    public class GameActionItemSeed : ALimitedItemSeed, IGameActionItem, ILimitation
    {
        [CommField("game-action/scene", StoredGameActionScene.None)]
        public StoredGameActionScene gameActionSceneId;

        [CommField("game-action/action", StoredGameAction.None)]
        public StoredGameAction gameActionActionId;

        public StoredGameActionScene GameActionSceneId => gameActionSceneId;
        public StoredGameAction GameActionActionId => gameActionActionId;

    }
}
