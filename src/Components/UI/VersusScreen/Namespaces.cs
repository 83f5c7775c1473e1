// Namespaces that the versus screen imports (using ...) but takes nothing from: declared here so
// the imports resolve.
namespace ViewUtils { }
namespace Effects { }
