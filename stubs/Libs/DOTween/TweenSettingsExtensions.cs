// Stands in for DOTween's chained tween settings (ease, delay, loops, speed base, callbacks).
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_delay = delay;
            return t;
        }

        // -1 loops forever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tweener
        {
            t.m_loops = loops;
            t.m_loopType = loopType;
            return t;
        }

        // The duration given to the shortcut becomes a speed in units per second.
        public static T SetSpeedBased<T>(this T t) where T : Tweener
        {
            t.m_speedBased = true;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onComplete = action;
            return t;
        }

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onPlay = action;
            return t;
        }
    }
}
