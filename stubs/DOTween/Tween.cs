// Replacement for DOTween: Tween/Tweener that really interpolate over the engine stand-in's frames, with eases, delay, loops and callbacks.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    // OutQuad is the ease a tween gets when SetEase is not called.
    public enum Ease { Linear, OutQuad, InExpo }

    /// <summary>
    /// Only Restart is defined here, and SetLoops ignores its loopType; DOTween also has Yoyo and
    /// Incremental loops.
    /// </summary>
    public enum LoopType { Restart }

    public enum PathType { Linear, CatmullRom }

    /// <summary>
    /// Only Ignore is defined here, and DOPath never reads it; DOTween also has Full3D, TopDown2D
    /// and Sidescroller2D.
    /// </summary>
    public enum PathMode { Ignore }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float delay;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;
        internal bool active = true;
        internal bool paused;

        // Reads the start value when the tween starts and returns the setter for an eased position 0..1.
        internal Func<Action<float>> startup;
        Action<float> apply;
        bool started;
        float delayElapsed;
        float elapsed;
        int loopsDone;

        internal void Update(float dt)
        {
            if (!active || paused)
                return;
            if (target == null)
            {
                active = false;
                return;
            }
            if (!started)
            {
                delayElapsed += dt;
                if (delayElapsed < delay)
                    return;
                dt = delayElapsed - delay;
                started = true;
                apply = startup();
            }
            elapsed += dt;
            while (duration > 0f && elapsed >= duration && (loops < 0 || loopsDone + 1 < loops))
            {
                elapsed -= duration;
                loopsDone++;
            }
            bool done = elapsed >= duration;
            apply(done ? 1f : Evaluate(ease, elapsed / duration));
            if (onUpdate != null)
                onUpdate();
            if (done)
            {
                if (onComplete != null)
                    onComplete();
                active = false;
            }
        }

        /// <summary>
        /// DOTween offers many more ease curves; here only three exist, and the default branch
        /// computes OutQuad.
        /// </summary>
        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InExpo: return t == 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f));
                default: return -t * (t - 2f);
            }
        }

        internal void SetPaused(bool value)
        {
            paused = value;
        }

        internal void KillTween(bool complete)
        {
            if (!active)
                return;
            active = false;
            if (complete)
            {
                if (!started)
                    apply = startup();
                started = true;
                apply(1f);
                if (onComplete != null)
                    onComplete();
            }
        }

        internal bool Active { get { return active; } }
    }

    /// <summary>Control of a tween; on a null tween each does nothing (IsActive is false), as DOTween's do.</summary>
    public static class TweenExtensions
    {
        public static void Play(this Tween t) { if (t != null) t.SetPaused(false); }
        public static void Pause(this Tween t) { if (t != null) t.SetPaused(true); }
        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.KillTween(complete); }
        public static bool IsActive(this Tween t) { return t != null && t.Active; }
    }

    public sealed class Tweener : Tween
    {
        internal TweenCallback<int> onWaypointChange;

        internal static Tweener Create(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            Tweener t = new Tweener { target = target, duration = duration, startup = startup };
            DOTweenComponent.Add(t);
            return t;
        }

        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public Tweener OnUpdate(TweenCallback action)
        {
            onUpdate = action;
            return this;
        }

        public Tweener OnWaypointChange(TweenCallback<int> action)
        {
            onWaypointChange = action;
            return this;
        }
    }
}
