/*
 * Points at a prop by its id, with equality and hashing on that id alone.
 */
namespace Nornerio.Bamboo.Hyperlink.Types
{
    /// <summary>
    /// 道具链接对象。
    /// </summary>
    public class PropHyperlink : IHyperlink
    {
        [Parsers.CommField("prop/id")]
        public string propId;

        protected bool Equals(PropHyperlink other)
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

            // The exact type check keeps this apart from PropPackageHyperlink, which binds the
            // same prop/id key, so equal ids in the two classes are not equal objects.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return this.Equals((PropHyperlink) obj);
        }

        public override int GetHashCode()
        {
            // A null id hashes to 0, matching Equals, where two null ids are equal.
            if (propId == null)
            {
                return 0;
            }

            return propId.GetHashCode();
        }
    }
}
