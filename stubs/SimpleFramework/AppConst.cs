// Stand-in for SimpleFramework (the uLua/Unity framework, namespace SimpleFramework): the part files import the
// namespace and take nothing from it; it holds one empty type of the library.
namespace SimpleFramework
{
    public static class AppConst
    {
    }
}
