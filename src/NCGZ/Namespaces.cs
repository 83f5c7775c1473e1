// The NCGZ namespaces that the parts import (using ...) but take nothing from: declared here so the
// imports resolve.
namespace NCGZ.GameModel.PokerResource { }
// Imported by NCGZRoomController and the NCGZ balance view, which take nothing from them.
namespace Components.Card.Logic { }
namespace Components.Control { }
namespace CheersTestScript { }
