// Namespaces of the components that the parts import (using ...) but take nothing from:
// declared here so the imports resolve.
namespace Components.Hyperlink { }
namespace Components.Game.MatchThree.Unit { }
