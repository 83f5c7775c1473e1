// Stand-in for the SKCell Unity framework (namespace SKCell): the part files import the namespace and take nothing
// from it; it holds one empty type of the library.
namespace SKCell
{
    public static class SKUtils
    {
    }
}
