// A namespace that the SDH room views import (using ...) but take nothing from: declared here so the
// import resolves.
namespace Components.Utils { }
