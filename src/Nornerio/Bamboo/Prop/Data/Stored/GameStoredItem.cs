/*
 * Holds one game score, keyed by score id, score and game type, and turns it into an EDN map with
 * ToEdn.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Nornerio.Bamboo.Extensions;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Parsers.JsonParser;
using Robertluo;
using Pair = System.Tuple<Robertluo.Edn, Robertluo.Edn>;

namespace Nornerio.Bamboo.Prop.Data.Stored
{
    public class GameStoredItem
    {
        [CommField("game/score-id")]
        public string id;
        [CommField("game/score")] 
        public long score;
        [CommField("game/type")] 
        public ServerGameType gameType;

        [ExcludeFromCodeCoverage]
        public Edn ToEdn()
        {
            new Parser().TryGetBindNameFromEnum(gameType, out string gameTypeStr);
            var list = new List<Pair>
            {
                EdnHelper.Pair(EdnHelper.ParseKw("game/score"),Edn.NewEInteger(score)),
                EdnHelper.KwKwPair("game/type",gameTypeStr)
            };
            // game/score-id is written only when id is set, and then as an EDN UUID; game/score
            // and game/type are always present.
            if (id != null)
            {
                list.Add(new Pair(EdnHelper.ToKw("game/score-id"), EdnHelper.ToEUUID(id)));
            }

            var addRows = list.ToArray();

            return Edn.MapOf(addRows);
        }
    }
}
