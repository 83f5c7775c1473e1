// Namespaces that the flag views import (using ...) but take nothing from: declared here so the
// imports resolve.
namespace Components.AnimEntry { }
namespace Game.Pure { }
