// The namespace of GameLoader: declared here too, so the files that import it resolve while GameLoader is out.
namespace PokerGames.Common.Generic { }
