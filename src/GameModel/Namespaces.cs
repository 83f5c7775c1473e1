// Namespaces that the zipai game model and its neighbours import (using ...) but take nothing from:
// declared here so the imports resolve.
namespace PHZConfig { }
namespace PHZAudio { }
namespace AssemblyScripCardInfo { }
namespace GameData { }
