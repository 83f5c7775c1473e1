// Namespaces of the UI components that the parts import (using ...) but take nothing from:
// declared here so the imports resolve.
namespace Components.UI.Paging { }
namespace Components.UI.Modeling { }
namespace Components.UI.Modal { }
namespace Components.UI.GameViewModal.Alert { }
namespace Components.UI.PlayerList.Rank { }
namespace Components.UI.PlayerList.Friend { }
namespace Components.UI.BezierCurve { }
