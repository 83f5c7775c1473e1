// Stands in for the namespaces of outside libraries (an EDN library's ring helpers, a top-down
// camera package) that the global scene's files import but take nothing from.
namespace Edn.Lib.ring { }
namespace TopDownCamera.Utils { }
