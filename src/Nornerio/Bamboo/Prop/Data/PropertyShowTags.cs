/*
 * Numbers the show-tag values 1 to 4, each tagged with a Kw.NsPropAppearanceShowTags string;
 * unknow is 0 and untagged, and WINWIN equals 1.
 */
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Prop.Data
{
    public enum PropertyShowTags
    {
        unknow = 0,
        [CommField(Kw.NsPropAppearanceShowTags.WinWin)]
        winWin = 1,
        [CommField(Kw.NsPropAppearanceShowTags.LimitedTime)]
        limitedTime = 2,
        [CommField(Kw.NsPropAppearanceShowTags.Battle)]
        battle = 3,
        [CommField(Kw.NsPropAppearanceShowTags.WinWinGuide)]
        winWinGuide = 4,

        // The same values under the names other callers use.
        WINWIN = winWin,
        WinWinGuideEnable = winWinGuide,
    }
}
