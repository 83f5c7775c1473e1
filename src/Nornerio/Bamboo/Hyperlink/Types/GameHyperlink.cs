/*
 * Identifies a game by its type and server name, with value equality over both fields and a
 * readable ToString.
 */
using System.Diagnostics.CodeAnalysis;
using Nornerio.Bamboo.Prop.Data;

namespace Nornerio.Bamboo.Hyperlink.Types
{
    public class GameHyperlink : IHyperlink
    {
        [Parsers.CommField("game/type")]
        public ServerGameType gameType;

        [Parsers.CommField("server/name")]
        public string serverName;
        
        protected bool Equals(GameHyperlink other)
        {
            // serverName compares by string value, so null equals only null.
            return gameType == other.gameType && serverName == other.serverName;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact same runtime type, so derived instances never compare equal.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return this.Equals((GameHyperlink) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplies the enum's integer value by 397 and XORs in the server name hash,
                // wrapping on overflow; a null name contributes 0.
                return ((int) gameType * 397) ^ (serverName != null ? serverName.GetHashCode() : 0);
            }
        }

        [ExcludeFromCodeCoverage]
        public override string ToString()
        {
            return $"[GameHyperlink -> game: {gameType}, server: {serverName}]";
        }
    }
}
