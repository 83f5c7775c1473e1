// Namespaces that the SDH room views import (using ...) but take nothing from: declared here so the
// imports resolve.
namespace Components.Extensions { }
namespace Components.Utils { }
