// Namespaces of the library that the game's parts import (a using directive) but take no member
// from: Components (008, 012) and the game folders name them, and a using needs its namespace to
// exist. They are declared here empty; a member goes into its own file beside its peers once a
// caller uses one.

namespace Nornerio.Bamboo.Appraise { }
namespace Nornerio.Bamboo.ArrayExtension { }
namespace Nornerio.Bamboo.Autobahn { }
namespace Nornerio.Bamboo.Chatroom { }
namespace Nornerio.Bamboo.Common { }
namespace Nornerio.Bamboo.Common.Bridge { }
namespace Nornerio.Bamboo.DB { }
namespace Nornerio.Bamboo.Engine { }
namespace Nornerio.Bamboo.EnumerableExt { }
namespace Nornerio.Bamboo.Extensions.StringExtensionMethods { }
namespace Nornerio.Bamboo.Game { }
namespace Nornerio.Bamboo.Hyperlink.Exceptions { }
namespace Nornerio.Bamboo.Logging { }
namespace Nornerio.Bamboo.MessageBox { }
namespace Nornerio.Bamboo.Msg { }
namespace Nornerio.Bamboo.MultiHostMediator.MultiHostedBridge { }
namespace Nornerio.Bamboo.MultilevelExecution { }
namespace Nornerio.Bamboo.Notification { }
namespace Nornerio.Bamboo.Parsers.Exceptions { }
namespace Nornerio.Bamboo.Prop.Data.Conditional { }
namespace Nornerio.Bamboo.Prop.HyperlinkPrench { }
namespace Nornerio.Bamboo.Prop.HyperlinkPrench.View { }
namespace Nornerio.Bamboo.Prop.Svc { }
namespace Nornerio.Bamboo.Prop.View { }
namespace Nornerio.Bamboo.Pull.Error { }
namespace Nornerio.Bamboo.ServerEvent.Data { }
namespace Nornerio.Bamboo.Storage { }
namespace Nornerio.ExplicitApi { }
namespace Nornerio.Framework.Coroutines { }
namespace Nornerio.Framework.Coroutines.TweenAnimations { }
namespace Nornerio.Match3.Audio { }
namespace Nornerio.PlanetX.IK { }
