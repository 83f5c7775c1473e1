// A namespace that the DDZ files import (using ...) but take nothing from: declared here so the
// import resolves.
namespace Components.NotifyCenter { }
