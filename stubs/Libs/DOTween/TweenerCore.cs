// Stands in for DOTween's TweenerCore<T1, T2, TPlugOptions>, the typed tweener that DOPath returns.
namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal TweenerCore()
        {
        }
    }
}
