// The library's list extensions namespace. The files that import it call nothing from it here
// (the list helpers they use are in Nornerio.Bamboo.Utils.ArrayExtension), so it holds no class.
namespace Nornerio.Bamboo.Extensions.ListExtension
{
}
