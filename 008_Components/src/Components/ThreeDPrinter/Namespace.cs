// The namespace Components.ThreeDPrinter: declared here so the files that import it resolve; no file of the first commit holds it.
namespace Components.ThreeDPrinter { }
