// The namespace Components.ThreeDPrinter: declared here so the files that import it resolve; no other file declares it.
namespace Components.ThreeDPrinter { }
