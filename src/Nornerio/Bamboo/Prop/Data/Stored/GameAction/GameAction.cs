/*
 * Numbers game-action scenes and actions with their Kw.NsUser.GameAction strings, and declares
 * IGameActionItem, an ILimitation that also exposes one scene and one action.
 */
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Prop.Data.Stored.GameAction
{
    public enum StoredGameActionScene
    {
        /// <summary>
        /// None is -1 so that CardBomb takes 0 and the rest count up to DDZRocket at 4.
        /// StoredGameAction instead uses None 0, Classic 1 and Modern 2.
        /// </summary>
        None = -1,
        [CommField(Kw.NsUser.GameAction.Scenes.CardBomb)]
        CardBomb =0,
        [CommField(Kw.NsUser.GameAction.Scenes.CardPlane)]
        CardPlane,
        [CommField(Kw.NsUser.GameAction.Scenes.CardMax)]
        CardMax,
        [CommField(Kw.NsUser.GameAction.Scenes.CardLast)]
        CardLast,
        [CommField(Kw.NsUser.GameAction.Scenes.DDZRocket)]
        DDZRocket,
    }

    public enum StoredGameAction
    {
        None = 0,
        [CommField(Kw.NsUser.GameAction.Actions.Classic)] Classic,
        [CommField(Kw.NsUser.GameAction.Actions.Modern)] Modern,
    }

    public interface IGameActionItem : ILimitation // GUI模块关于《寄存》部分的功能文档.md 3.2
    {
        StoredGameActionScene GameActionSceneId { get; }
        StoredGameAction GameActionActionId { get; }
    }
}
