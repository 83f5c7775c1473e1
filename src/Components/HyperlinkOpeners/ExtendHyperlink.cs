/*
 * Produces a display name for a hyperlink by testing its concrete type in a fixed order. Names are
 * read from the optional GlobalDataCenter, falling back to a fixed label or the hyperlink's own
 * fields, and unrecognized types yield null.
 */
using Common;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using Components;
using Components.DataCenter;
using UnityEngine;

namespace Components.HyperlinkOpeners
{
    public static class ExtendHyperlink
    {
        public static string GetName(this IHyperlink hyperlink, GlobalDataCenter database)
        {
            if(hyperlink is UserHyperlink user)
            {
                // A null database, a missing entry or a missing nickname falls back to the raw
                // username.
                return database?.UserInfos[user.username]?.UserInfo?.nickName ?? user.username;
            }

            if(hyperlink is TextHyperlink text)
            {
                return text.text;
            }

            if(hyperlink is AudioHyperlink audio)
            {
                return "音频";
            }

            if(hyperlink is GameHyperlink game)
            {
                string gameSign = GameSigns.GetGameSign(game.gameType);
                // Same format as GameHyperlinkOpener's notice text: the short game name, or the
                // enum name when there is no config, followed directly by serverName with no
                // separator.
                return (GameConfig.Instance().GetConfig(gameSign)?.ShortGameName ?? game.gameType.ToString()) + game.serverName;
            }

            if(hyperlink is SeedHyperlink seed)
            {
                return database?.Seeds[seed.seedId]?.name ?? "道具商品";
            }

            if(hyperlink is PropHyperlink prop)
            {
                return database?.Props[prop.propId]?.name ?? "道具";
            }

            if(hyperlink is PropPackageHyperlink)
            {
                return "道具包";
            }

            if(hyperlink is StoreHyperlink)
            {
                return "道具店";
            }
            return null;
        }
    }
}
