// The GameBase namespaces that the parts import (using ...) but take nothing from: declared here
// so the imports resolve. A type the parts do call goes into its own file under its namespace.
namespace GameBase.LogModel { }
namespace GameBase.Message.Migration { }
namespace GameBase.Clojure.Runtime { }
namespace GameBase.LowLevel { }
namespace GameBase.LevelLoad { }
namespace GameBase.Utils { }
namespace GameBase.Player { }
namespace GameBase.Online { }
namespace GameBase.NetImport { }
namespace GameBase.Net.Protocols.Msg.Events { }
namespace GameBase.Gameplay { }
namespace GameBase.ControllerHub { }
