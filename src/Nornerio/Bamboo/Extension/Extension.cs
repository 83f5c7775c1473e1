// The library's older extensions namespace. The files that import it call nothing from it here, so
// it holds no class.
namespace Nornerio.Bamboo.Extension
{
}
