// The SITUAN.Comm namespaces that the parts import (using ...) but take nothing from: declared here
// so the imports resolve.
namespace SITUAN.Comm.Msg { }
namespace SITUAN.Comm.Def { }
namespace SITUAN.Comm.Helper { }
namespace SITUAN.Comm.Model { }
