/*
 * Appearance data (body, shell, level, show tags) keyed under appearance/; Property builds one
 * from its obsolete appr and appearanceLevel fields when none was loaded.
 */
using Nornerio.Bamboo.Parsers;
using System;
using Nornerio.Bamboo.Pull;

namespace Nornerio.Bamboo.Prop.Data
{
    [Serializable]
    public class PropertyAppearance
    {
        [CommField("appearance/body")] public string Body { get; set; }
        [CommField("appearance/shell")] public string Shell { get; set; }
        [CommField("appearance/level")] public long Level { get; set; }
        [CommField("appearance/show-tags")] public PropertyShowTags[] ShowTags { get; set; }
    }
}
