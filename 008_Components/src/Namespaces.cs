// Namespaces of the game's framework that the parts import (using ...) but take nothing from:
// declared here so the imports resolve.
namespace ExtSystem { }
namespace Defines { }
namespace Fashion { }
namespace BubbleText { }
