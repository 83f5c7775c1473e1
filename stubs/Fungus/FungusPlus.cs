// Stand-in for Fungus (the FungusPlus extension namespace): the part files import the namespace and take nothing
// from it; it holds one empty marker type.
namespace FungusPlus
{
    public static class FungusPlusInfo
    {
    }
}
