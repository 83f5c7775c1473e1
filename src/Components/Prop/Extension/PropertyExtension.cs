/*
 * Maps a property's effectLevel to a display mode: below 4 hides it, 4 through 7 shows a tip, and
 * 8 or more opens a window.
 */
using Nornerio.Bamboo.Prop;
using Nornerio.Bamboo.Prop.Data;

namespace Components.Prop.Extension
{
    public static class PropertyExtension
    {
        public static PropEffectMode EffectMode(this Property prop)
        {
            if (prop.effectLevel < 4L)
                return PropEffectMode.Hide;
            else if (prop.effectLevel >= 8L)
                return PropEffectMode.Window;
            else
                return PropEffectMode.Tip;
        }
    }
}
