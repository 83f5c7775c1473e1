// Namespaces of the game's framework that the parts import (using ...) but take nothing from:
// declared here so the imports resolve.
namespace ExtSystem { }
namespace Defines { }
namespace Fashion { }
namespace BubbleText { }
namespace Views { }
namespace XUI { }
namespace Table { }
namespace Data { }
namespace S2C { }
namespace GameComponent.RoomHint { }
namespace FSL { }
namespace UI.Views { }
namespace Game.Pool { }
namespace Game.GameModel { }
