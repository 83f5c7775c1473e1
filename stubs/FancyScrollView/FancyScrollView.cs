// Stand-in for FancyScrollView: the part files import the namespace and take nothing from it; it holds the
// library's Alignment enum.
namespace FancyScrollView
{
    public enum Alignment
    {
        Upper,
        Middle,
        Lower,
    }
}
