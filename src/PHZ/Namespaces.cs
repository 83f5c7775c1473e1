// Namespaces that the zipai (PHZ) files import (using ...) but take nothing from: declared here so
// the imports resolve.
namespace Components.GameLib.CoroutineLib { }
namespace Components.WinBalance3D.CardMoving { }
namespace Components.Extensions { }
namespace CustomUserControl { }
