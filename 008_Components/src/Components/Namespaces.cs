// Namespaces that the components import (using ...) but take nothing from:
// declared here so the imports resolve.
namespace Components.Hyperlink { }
namespace Components.Assets { }
namespace Components.Game.MatchThree.Unit { }
namespace CheerNow { }
namespace cfg.file.item { }
namespace Base.Modules.CardSkins { }
namespace Sound { }
namespace Components.GameLib.CrossPlatforming { }
namespace Components.Async.Tasks { }
namespace Components.GameReady.View { }
namespace ViewComponents.Tweening { }
namespace Components.Effect.DynamicUI { }
namespace Components.Timeline { }
namespace Components.Sound { }
namespace Components.Room.Model { }
namespace Components.Cute { }
namespace Components.UtilityComponent { }
namespace Components.RoomEntrance { }
namespace Components.LoopList { }
namespace Components.ChatView { }
namespace Components.Poker { }
