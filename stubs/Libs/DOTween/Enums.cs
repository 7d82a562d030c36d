// Stands in for DOTween's enums (Ease, LoopType, PathType, PathMode, RotateMode) as the game uses them.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InSine,
        OutQuad,
        InBack,
        OutBack,
        OutBounce
    }

    public enum LoopType
    {
        Incremental
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum PathMode
    {
        Full3D
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public delegate void TweenCallback();
}
