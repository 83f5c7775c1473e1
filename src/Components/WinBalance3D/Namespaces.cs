// A namespace that the 3D win balance imports (using ...) but takes nothing from: declared here so
// the import resolves.
namespace ViewComponents.Interface { }
