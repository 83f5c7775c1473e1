// The library's base namespace. The files that import it call nothing from it here, so it holds no
// class.
namespace Nornerio.Bamboo.Base
{
}
