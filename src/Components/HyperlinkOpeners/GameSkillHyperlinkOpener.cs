/*
 * Turns a game-skill hyperlink into a match-three effect by mapping its skill type onto the
 * matching effect type and publishing the effect data through the view publisher.
 */
using System;
using System.Threading.Tasks;
using Components.Game.MatchThree.Unit;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using UnityEngine;
using Components.Game.MatchThree.Effect;
using Nornerio.Bamboo.PubSub;

namespace Components.HyperlinkOpeners
{
    public class GameSkillHyperlinkOpener : AHyperlinkOpener<GameSkillHyperlink>
    {
        private readonly IPub _viewOpener;
        
        public GameSkillHyperlinkOpener(
            IPub viewOpener
        )
        {
            _viewOpener = viewOpener;
        }

        public override async Task<GameSkillHyperlink> OpenAsync(GameSkillHyperlink hyperlink)
        {

            MatchThreeEffectType type;
            // Each of the three supported skill types maps to the effect of the same name; any
            // other value throws ArgumentOutOfRangeException before anything is published.
            switch (hyperlink.Type)
            {
                case GameSkillType.MatchThreeEffectExplosionAll:
                    type = MatchThreeEffectType.MatchThreeEffectExplosionAll;
                    break;
                case GameSkillType.MatchThreeEffectExplosionLine:
                    type = MatchThreeEffectType.MatchThreeEffectExplosionLine;
                    break;
                case GameSkillType.MatchThreeEffectReduceTime:
                    type = MatchThreeEffectType.MatchThreeEffectReduceTime;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // ReduceTime is filled for every type and cast to int, so the explosion effects also
            // carry whatever value the hyperlink holds.
            await _viewOpener.Publish(new MatchThreeEffectData()
            {
                ReduceTime = (int) hyperlink.MatchThreeReduceTime,
                Type = type
            });

            return hyperlink;
        }
    }
}
