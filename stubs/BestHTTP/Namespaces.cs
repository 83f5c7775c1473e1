// Stand-in for BestHTTP: namespaces that part files import but take nothing from (BestHTTP.SSE, BestHTTP.JSON,
// BestHTTP.JSON.LitJson, BestHTTP.Extensions). Each holds one empty type so that the import resolves.
namespace BestHTTP.SSE
{
    public static class SSENamespace
    {
    }
}

namespace BestHTTP.JSON
{
    public static class Json
    {
    }
}

namespace BestHTTP.JSON.LitJson
{
    public static class LitJsonNamespace
    {
    }
}

namespace BestHTTP.Extensions
{
    public static class Extensions
    {
    }
}
