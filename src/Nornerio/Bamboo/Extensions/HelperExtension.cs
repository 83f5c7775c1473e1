// The library's helper extensions namespace. The files that import it call nothing from it here
// (the type helpers they use are in Nornerio.Bamboo.Utils), so it holds no class.
namespace Nornerio.Bamboo.Extensions.HelperExtension
{
}
