// Stand-in for DOTween (DG.Tweening.Plugins.Options): the plug-in option structs that name TweenerCore's third type.
namespace DG.Tweening.Plugins.Options
{
    public interface IPlugOptions { void Reset(); }
    public struct NoOptions : IPlugOptions { public void Reset() { } }
    public struct FloatOptions : IPlugOptions { public bool snapping; public void Reset() { snapping = false; } }
    public struct VectorOptions : IPlugOptions { public bool snapping; public void Reset() { snapping = false; } }
    public struct ColorOptions : IPlugOptions { public bool alphaOnly; public void Reset() { alphaOnly = false; } }
    public struct QuaternionOptions : IPlugOptions { public RotateMode rotateMode; public void Reset() { rotateMode = RotateMode.Fast; } }
}
