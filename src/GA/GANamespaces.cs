// Namespace of the analytics glue that the room controllers import (using GA;) but take nothing
// from: declared here so the import resolves.
namespace GA { }
