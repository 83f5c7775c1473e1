// Namespaces that the PDK files import (using ...) but take nothing from: declared here so the
// imports resolve.
namespace Components.User.LocalStorage { }
namespace Components.Networks { }
namespace Components.Events { }
namespace GameView { }
