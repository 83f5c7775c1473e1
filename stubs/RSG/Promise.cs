// Stand-in for RSG promises (C-Sharp-Promise, namespace RSG): the part files import the namespace and take nothing
// from it; it holds the PromiseState enum.
namespace RSG
{
    public enum PromiseState
    {
        Pending,
        Rejected,
        Resolved,
    }
}
