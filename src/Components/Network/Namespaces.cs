// Namespaces that the network components import (using ...) but take nothing from:
// declared here so the imports resolve.
namespace GameManagerRepo { }
namespace UI.TaskCenter.Custom { }
namespace TickTask.UI { }
