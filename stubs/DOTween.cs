// Stand-in for DOTween (DG.Tweening): tweens advance on the engine's frames along a straight line
// (easing is kept but not applied); after delay + duration the end value is set and OnComplete
// runs. Infinite loops never complete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        OutBack,
        OutBounce
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd
    }

    public delegate void TweenCallback();

    public class Tween
    {
        internal Action<float> Apply;
        internal float Duration;
        internal float Delay;
        internal float Elapsed;
        internal int Loops = 1;
        internal LoopType LoopType;
        internal Ease Ease;
        /// <summary>
        /// Stored only: here every tween leaves Running when it ends, whereas in DOTween a tween
        /// with autokill off stays alive to be restarted.
        /// </summary>
        internal bool AutoKill = true;
        internal TweenCallback Completed;
        internal object Target;

        /// <summary>Moves the tween on; true once its last loop is over.</summary>
        internal bool Advance(float deltaTime)
        {
            Elapsed += deltaTime;
            var t = Elapsed - Delay;
            if (t < 0f) return false;
            if (Loops >= 0 && t >= Duration * Math.Max(Loops, 1)) return true;
            var loop = Duration > 0f ? (int)(t / Duration) : 0;
            Set(loop, Duration > 0f ? t / Duration - loop : 1f);
            return false;
        }

        internal void Complete()
        {
            Set(Math.Max(Loops, 1) - 1, 1f);
            if (Completed != null) Completed();
        }

        /// <summary>Incremental loops go on from where the last one ended; Yoyo loops run back.</summary>
        private void Set(int loop, float share)
        {
            Apply(LoopType == LoopType.Incremental ? loop + share : LoopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - share : share);
        }
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        private static readonly List<Tween> Running = new List<Tween>();

        /// <summary>Completes every running tween that can end, running its OnComplete.</summary>
        public static int CompleteAll(bool withCallbacks = false)
        {
            return Complete(t => true);
        }

        /// <summary>Completes the running tweens of one target, as CompleteAll does.</summary>
        public static int Complete(object target, bool withCallbacks = false)
        {
            return Complete(t => t.Target == target);
        }

        private static int Complete(Func<Tween, bool> which)
        {
            var done = Running.Where(t => t.Loops >= 0 && which(t)).ToArray();
            foreach (var tween in done) End(tween);
            return done.Length;
        }

        internal static Tweener Start(float duration, Action<float> apply, object target = null)
        {
            // Only DOFade passes a target here, so Complete(target) never finds DOMove or DORotate
            // tweens, whereas DOTween's shortcuts set their transform as the target.
            var tween = new Tweener { Duration = duration, Apply = apply, Target = target };
            Running.Add(tween);
            return tween;
        }

        internal static void Tick(float deltaTime)
        {
            foreach (var tween in Running.ToArray())
                if (Running.Contains(tween) && tween.Advance(deltaTime)) End(tween);
        }

        internal static void Clear() { Running.Clear(); }

        private static void End(Tween tween)
        {
            if (Running.Remove(tween)) tween.Complete();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.Ease = ease; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.Loops = loops;
            t.LoopType = loopType;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.AutoKill = autoKillOnCompletion; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.Delay = delay; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.Completed = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var start = target.position;
            return DOTween.Start(duration, s => target.position = Vector3.LerpUnclamped(start, endValue, s));
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, target.rotation, q => target.rotation = q);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, target.localRotation, q => target.localRotation = q);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            var start = target.color.a;
            return DOTween.Start(duration, s =>
            {
                var color = target.color;
                color.a = start + (endValue - start) * s;
                target.color = color;
            }, target);
        }

        /// <summary>The axis-add modes turn by the angles on top of the start; the others turn to them.</summary>
        private static Tweener Rotate(Transform target, Vector3 angles, float duration, RotateMode mode, Quaternion start, Action<Quaternion> set)
        {
            var startAngles = start.eulerAngles;
            var add = mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd;
            // Non-add modes lerp the Euler angles in a straight line, so a turn from 350 to 10
            // degrees goes the long way round; DOTween's Fast mode takes the shortest rotation.
            return DOTween.Start(duration, s => set(add ? start * Quaternion.Euler(angles * s) : Quaternion.Euler(Vector3.LerpUnclamped(startAngles, angles, s))));
        }
    }
}
