/*
 * Holds an address record whose only field, id, is tagged with the address/id key.
 */
using Nornerio.Bamboo.Parsers;
using System;
using System.Diagnostics.CodeAnalysis;
using Nornerio.Bamboo.Pull;
using Robertluo;

namespace Nornerio.Bamboo.Prop.Data
{
    [Serializable]
    public sealed class Address
    {
        [CommField("address/id")] public string id;
    }
}
