// The Cheers namespaces that the parts import (using ...) but take nothing from: declared here so
// the imports resolve.
namespace Cheers.Network { }
namespace Cheers.Params { }
namespace Cheers.Tweening { }
namespace Cheers.Xlua { }
