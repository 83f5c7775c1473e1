// The Game namespaces that the parts import (using ...) but take nothing from: declared here so the
// imports resolve.
namespace Game.Scripts.Helper { }
namespace Game.Pure { }
