// Namespaces that the global scene's, prop and server event files import (using ...) but take
// nothing from: declared here so the imports resolve.
namespace Components.GuardSchedule { }
namespace Models { }
namespace Components.Scene { }
namespace Components.ChatroomManagement { }
namespace Components.Chatroom { }
namespace Chatroom { }
namespace Chatroom.Data { }
namespace Components.Activity.Config { }
namespace Entertainment.Webviews { }
namespace Home3D.View { }
namespace Components.Language { }
namespace Components.Utility { }
namespace Map { }
namespace Bamboo.Extensions { }
namespace UI.Extensions.RecyclerView.Sample { }
namespace Components.Sound { }
// Outside libraries' namespaces (an EDN library's ring helpers, a top-down camera package): an
// empty namespace leaves no trace in the stand-ins' assembly, so they are declared here.
namespace Edn.Lib.ring { }
namespace TopDownCamera.Utils { }
