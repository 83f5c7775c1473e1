/*
 * Specializes the generic showcase model for property seeds without adding members.
 */
using Components.UI.Showcase;
using Nornerio.Bamboo.EnumerableExt;
using Nornerio.Bamboo.Prop.Data;
using UnityEngine;

namespace Components.Prop
{
    public class SeedShowcaseModel : ShowcaseModel<PropertySeed>
    {
    }
}
