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
namespace Components.Queryable { }
namespace Components.Recharge { }
namespace Components.RoomScene.Comm { }
namespace Components.UserInfo { }
namespace Components.Compatibility { }
namespace com.basecity.View { }
namespace Components.Team.Model { }
namespace Archility.Actions { }
namespace Artifact { }
namespace Components.GamePropsStore.Scripts.NewStore.TemplateStore { }
namespace Components.UIAnimation.UIAnimationNode { }
namespace Components.BatchTask { }
