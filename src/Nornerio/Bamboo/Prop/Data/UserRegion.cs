/*
 * Pairs a region id with its name.
 */
using System;
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Prop.Data
{
    [Serializable]
    public sealed class UserRegion
    {
        [CommField("region/id")] public string Id;

        [CommField("region/name")] public string Name;
    }
}
