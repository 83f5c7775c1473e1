/*
 * Reads a GameHyperlink, spawns the game's logo, shows the server name and bet, and tints an
 * effect material by where the bet falls among all servers of that game. Server data comes from an
 * inspector-assigned object, either a GameObject carrying a provider component or an object
 * implementing IServerDataProvider itself.
 */
using System.Linq;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Prop.Data;
using UnityEngine;
using ViewComponents;
using ViewComponents.Data;
using ViewComponents.Tweening;

namespace Components.Prop.View
{
    /// <summary>
    /// 需要特定的美术资源配合才能使用
    /// </summary>
    public class GameServerPropView : PropAndRewardObject
    {
        public interface IServerDataProvider
        {
            /// <summary>
            /// Item1 is read as the bet and Item2 as the server name.
            /// </summary>
            System.Collections.Generic.IEnumerable<(long, string)> GetServers(ServerGameType gameType);
            GameObject GetGameLogoPrefab(ServerGameType gameType);
        }

        [SerializeField] Object serverDataProvider;
        [SerializeField] TextMesh serverNameText;
        [SerializeField] TextMesh betText;
        [SerializeField] MeshRenderer serverEffectRenderer;
        [SerializeField] string serverEffectMatPropName = "_AlbedoColor";
        /// <summary>
        /// Hue, saturation and value bounds on a 0–255 scale, divided by 255 before use.
        /// </summary>
        [SerializeField, Header("范围 0～255")] IntRange colorRange_H;
        [SerializeField] IntRange colorRange_S;
        [SerializeField] IntRange colorRange_V;

        IServerDataProvider ParseDataProvider(Object obj)
        {
            if (obj is GameObject gameObj)
            {
                // A GameObject is searched for a component implementing the interface, and any
                // other object must implement it itself.
                return gameObj.GetComponent<IServerDataProvider>();
            }

            return obj as IServerDataProvider;
        }


        protected override void UpdatePropAppr(Property prop)
        {
            base.UpdatePropAppr(prop);
            UpdateWithGameHyperlink(prop.afterUse as GameHyperlink);
        }

        protected override void UpdateRewardAppr(PropertyReward reward)
        {
            base.UpdateRewardAppr(reward);
            UpdateWithGameHyperlink(prop.afterUse as GameHyperlink);
        }

        public void UpdateWithGameHyperlink(GameHyperlink hyperlink)
        {
            var dataProvider = ParseDataProvider(serverDataProvider);
            if (hyperlink == null || dataProvider == null)
                return;
            UpdateGameLogo(dataProvider, hyperlink.gameType);
            UpdateGameName(hyperlink.serverName);
            var servers = dataProvider.GetServers(hyperlink.gameType);
            // A name missing from the list makes FirstOrDefault return the default tuple, so the
            // bet shown is 0.
            var bet = servers.FirstOrDefault(s => s.Item2 == hyperlink.serverName).Item1;
            var allBet = servers.Select(server => server.Item1);
            // The range runs from the lowest to the highest server bet, and with no servers it
            // falls back to 200–1000000.
            IntRange betRange = allBet.Any()
                ? new IntRange((int) allBet.Min(), (int) allBet.Max())
                : new IntRange(200, 1000000);
            UpdateGameBet(bet);
            UpdateBetEffect(bet, betRange);
        }

        void UpdateGameLogo(IServerDataProvider dataProvider, ServerGameType gameType)
        {
            var prefab = dataProvider.GetGameLogoPrefab(gameType);
            if (prefab == null)
                return;
            // The logo is added as a child of this view on each call.
            Instantiate(prefab, transform, false);
        }

        void UpdateGameName(string name)
        {
            serverNameText.text = name;
        }

        void UpdateGameBet(long bet)
        {
            betText.text = bet.ToString();
        }

        void UpdateBetEffect(long bet, IntRange betRange)
        {
            // Gives the bet's normalized position in the range, or 0 when the range is a single
            // value. Bet 600 in 200–1000 gives 0.5.
            float ptc = betRange.Max == betRange.Min
                ? 0f
                : (float)(bet - betRange.Min) / (betRange.Max - betRange.Min);
            // Mathf.Lerp clamps, so bets outside the range take the end colors. With an H range of
            // 0–255 and ptc 0.5, h is 127.5/255 = 0.5.
            float h = Mathf.Lerp(colorRange_H.Min, colorRange_H.Max, ptc) / 255f;
            float v = Mathf.Lerp(colorRange_V.Min, colorRange_V.Max, ptc) / 255f;
            float s = Mathf.Lerp(colorRange_S.Min, colorRange_S.Max, ptc) / 255f;
            var color = Color.HSVToRGB(h, s, v);
            // Materials are cached by color string, so views with the same tint share one
            // material. A new entry is made from the renderer's material property, which Unity
            // copies for that renderer.
            var mat = MaterialCacheMgr.Get("GameServerPropView").GetCachedMat("ServerEffect-Color-" + color.ToString(),
                () => serverEffectRenderer.material);
            // Keeps the material's existing alpha in place of the alpha that HSVToRGB returns.
            color.a = mat.GetColor(serverEffectMatPropName).a;
            mat.SetColor(serverEffectMatPropName, color);
            serverEffectRenderer.sharedMaterial = mat;
        }
    }
}
