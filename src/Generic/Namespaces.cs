// The Generic namespaces that the parts import (using ...) but take nothing from: declared here so
// the imports resolve.
namespace Generic.StateMachine { }
namespace Generic.Attributes { }
