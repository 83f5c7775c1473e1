/*
 * Points at a prop package through prop/id, the same key PropHyperlink binds. The class itself,
 * chosen from the hyperlink/type value during parsing, tells the two apart, including when the hub
 * looks up an opener by type.
 */
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Hyperlink.Types
{
    /// <summary>
    /// 道具包链接对象。
    /// </summary>
    public class PropPackageHyperlink : IHyperlink
    {
        [CommField("prop/id")]
        public string propId;

        protected bool Equals(PropPackageHyperlink other)
        {
            return propId == other.propId;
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

            if (obj.GetType() != GetType())
            {
                return false;
            }

            // Calls the protected overload, which compares propId only after the null and type
            // checks above.
            return Equals((PropPackageHyperlink) obj);
        }

        public override int GetHashCode()
        {
            if (propId == null)
            {
                return 0;
            }

            return propId.GetHashCode();
        }
    }
}
