// The Common namespaces that the parts import (using ...) but take nothing from: declared here so
// the imports resolve. A type the parts do call goes into its own file under its namespace.
namespace Common.Tools { }
namespace Common.Utils { }
namespace Common.Utility { }
namespace Common.View { }
namespace Common.ScreenShot { }
namespace Common.PopupMessageSystem { }
namespace Common.Network { }
namespace Common.Model { }
namespace Common.Import { }
namespace Common.HomeScene { }
namespace Common.GroupAction { }
namespace Common.GameView.Paixings { }
namespace Common.GameModel.Model { }
namespace Common.GameModel.Layout { }
namespace Common.GameModel.GyroSwitchView { }
namespace Common.GameEvents { }
namespace Common.DataCache { }
namespace Common.ConcurrentUtils { }
namespace Common.Cam { }
namespace Common.Base { }
namespace Common.AudioSystem { }
namespace Common.Account { }
namespace Common.WebServices { }
namespace Common.Module.OpenerModule { }
// Imported by AppController, which takes nothing from it.
namespace Core.Activity { }
