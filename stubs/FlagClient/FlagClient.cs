// Stand-in for the FlagClient library (its InfoCenter and Model namespaces). The parts only import
// these namespaces and alias FlagClient.Model.Player; no member of it is called.
namespace FlagClient.Model
{
    public class Player
    {
    }
}

namespace FlagClient.InfoCenter
{
    // One empty type, so that the import of this namespace resolves from the stand-in assembly.
    public static class InfoCenterNamespace
    {
    }
}
