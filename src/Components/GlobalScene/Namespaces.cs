// Namespaces that the global scene's, prop and server event files import (using ...) but take
// nothing from: declared here so the imports resolve.
namespace Components.GuardSchedule { }
namespace Models { }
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
// An outside package's namespace (a top-down camera's utilities): an empty namespace leaves no
// trace in the stand-ins' assembly, so it is declared here.
namespace TopDownCamera.Utils { }
namespace Components.ChatView { }
