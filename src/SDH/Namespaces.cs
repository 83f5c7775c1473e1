// The SDH namespaces that the parts import (using ...) but take nothing from: declared here so the
// imports resolve. The scoring types the views use (PlayerScore, RankAnim, ScoreRank) are in SDH.
namespace SDH.Scoring { }
// SDHAudioSourceMgr aliases it (using AudioAgent = ...) and takes nothing from it.
namespace ChinesePoker.SDH.AudioString { }
// Imported by SDHRoomController and the SDH views, which take nothing from them.
namespace Service { }
namespace LuckyGameCommon { }
namespace ExtUI.Animations { }
namespace Clojure { }
namespace Components.Helpers.Extensions { }
namespace Exts { }
namespace Framework.Coroutines.TweenAnimations { }
