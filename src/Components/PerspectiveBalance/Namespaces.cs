// Namespaces that the balance views import (using ...) but take nothing from: declared here so the
// imports resolve.
namespace Components.Plugin.DynamicW { }
