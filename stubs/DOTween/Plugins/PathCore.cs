// Stand-in for DOTween (DG.Tweening.Plugins.Core.PathCore): the namespace the files import; paths are not tweened.
namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path { }
}
