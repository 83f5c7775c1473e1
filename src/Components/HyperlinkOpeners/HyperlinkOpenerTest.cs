/*
 * MonoBehaviour test component whose methods marked [ClickMe] each build one kind of hyperlink
 * from the serialized fields. Each passes its hyperlink to App.openerHub.OpenAsync without
 * awaiting it, so results and failures are not observed here.
 */
using Cheers;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Prop.Data;
using UnityEngine;

namespace Components.HyperlinkOpeners
{
    public class HyperlinkOpenerTest : MonoBehaviour
    {
        /// <summary>
        /// Default target for TestGame; serverName is only looked up for server game types.
        /// </summary>
        public ServerGameType GameType = ServerGameType.JianKang;

        public string serverName;

        public string seedId;

        public string propId;

        public PropertyRewardType rewardType;

        public string typeName;

        public string text;

        public string url;

        /// <summary>
        /// Empty inspector strings become null, so an unfilled field reaches the opener as a
        /// missing value; for example, an empty propId makes PropHyperlinkOpener return null
        /// without fetching.
        /// </summary>
        private string MakeNull(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            return text;
        }

        [ClickMe]
        public void TestGame()
        {
            App.openerHub.OpenAsync(new GameHyperlink() { gameType = GameType, serverName = MakeNull(serverName) });
        }

        [ClickMe]
        private void TestSeed()
        {
            App.openerHub.OpenAsync(new SeedHyperlink() { seedId = MakeNull(seedId) });
        }

        [ClickMe]
        private void TestStore()
        {
            // seedId, text and typeName all pass through MakeNull, while rewardType is sent
            // unchanged.
            App.openerHub.OpenAsync(new StoreHyperlink() { seedId = MakeNull(seedId), seedRewardFilter = rewardType, text = MakeNull(text), seedType = MakeNull(typeName) });
        }

        [ClickMe]
        private void TestProp()
        {
            App.openerHub.OpenAsync(new PropHyperlink() { propId = MakeNull(propId) });
        }

        [ClickMe]
        private void TestPackage()
        {
            App.openerHub.OpenAsync(new PropPackageHyperlink() { propId = MakeNull(propId) });
        }

        [ClickMe]
        private void TestMatchThreeEffectExplosionAll()
        {
            App.openerHub.OpenAsync(new GameSkillHyperlink() { Type = GameSkillType.MatchThreeEffectExplosionAll });
        }
        
        [ClickMe]
        private void TestMatchThreeEffectReduceTime()
        {
            // A MatchThreeReduceTime of 1000 reaches GameSkillHyperlinkOpener and is published as
            // a ReduceTime of 1000.
            App.openerHub.OpenAsync(new GameSkillHyperlink() { Type = GameSkillType.MatchThreeEffectReduceTime, MatchThreeReduceTime = 1000});
        }

        [ClickMe]
        private void TestUrl()
        {
            App.openerHub.OpenAsync(new UrlHyperlink() { text = MakeNull(text), url = MakeNull(url) });
        }
    }
}
