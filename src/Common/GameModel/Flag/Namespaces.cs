// A namespace that the flag views import (using ...) but take nothing from: declared here so the
// import resolves.
namespace Components.AnimEntry { }
