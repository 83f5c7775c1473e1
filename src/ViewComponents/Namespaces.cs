// The ViewComponents namespace that the avatar settings import (using ...) but take nothing from:
// declared here so the import resolves.
namespace ViewComponents.Runtime.Other { }
