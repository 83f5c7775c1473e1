/*
 * Numbers avatar genders: Null is 0 and untagged, while Male 1 and Female 2 are tagged with
 * Kw.NsUserAvatarGender strings. The remaining members are aliases of these three values, such as
 * WOMAN and GT_F for Female.
 */
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Prop.Data.Stored
{
    public enum StoredAvatarGenderType
    {
        Null = 0,
        [CommField(Kw.NsUserAvatarGender.Male)]
        Male,
        [CommField(Kw.NsUserAvatarGender.Female)]
        Female,

        // The same values under the names other callers use.
        UNKNOWN = Null,
        NonSex = Null,
        MALE = Male,
        FEMALE = Female,
        WOMAN = Female,
        GT_F = Female,
        StoredAvatarGenderTypeNone = Null,
        StoredAvatarGenderTypeMale = Male,
        StoredAvatarGenderTypeFemale = Female,
    }
}
