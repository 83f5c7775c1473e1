// Namespaces that the notification components import (using ...) but take nothing from:
// declared here so the imports resolve.
namespace Home { }
