/*
 * Category of a prop with an ownership limit, compared by id alone and able to list its own pull
 * keys.
 */
using Nornerio.Bamboo.Parsers;
using System;

using System.Diagnostics.CodeAnalysis;
using Robertluo;

namespace Nornerio.Bamboo.Prop.Data
{
    [Serializable]
    public class PropertyCategory
    {
        [CommField("category/id")] public string categoryId;
        [CommField("category/own-limit")] public int ownLimit;

        public override string ToString()
        {
            return $"[categoryId:{categoryId},ownLimit:{ownLimit}]";
        }

        /// <summary>
        /// Equality is ordinal on categoryId alone, so ownLimit is ignored; a null id on either
        /// side makes the result false, even for the same instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (this.categoryId == null)
            {
                return false;
            }

            var target = obj as PropertyCategory;

            if (target == null || target.categoryId == null)
            {
                return false;
            }

            return this.categoryId.Equals(target.categoryId, StringComparison.Ordinal);
        }

        [ExcludeFromCodeCoverage]
        public override int GetHashCode()
        {
            // Consistent with Equals: it uses the same ordinal comparer and returns 0 for a null
            // id.
            return categoryId == null ? 0 : StringComparer.Ordinal.GetHashCode(categoryId);
        }

        [ExcludeFromCodeCoverage]
        public static Edn AllKeysToPull()
        {
            return EdnHelper.KwVector(new string[] {"category/id", "category/own-limit"});
        }
    }
}
