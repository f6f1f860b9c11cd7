// Replacement for DOTween: the shortcut extension methods the game calls on Transform, Rigidbody2D, Camera, SpriteRenderer and Image.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float e) => e == 1f ? b : a + (b - a) * e;
        static Vector3 Lerp(Vector3 a, Vector3 b, float e) => e == 1f ? b : Vector3.LerpUnclamped(a, b, e);
        static Color Lerp(Color a, Color b, float e) => e == 1f ? b : Color.LerpUnclamped(a, b, e);

        /// <summary>
        /// DOTween's DOMove also takes an optional snapping flag that rounds positions; this stub
        /// has no such argument.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Create(target, duration, () =>
            {
                Vector3 a = target.position;
                return e => target.position = Lerp(a, endValue, e);
            });
        }

        // Moves the body through MovePosition, so each step lands in the next physics step.
        public static Tweener DOMove(this Rigidbody2D target, Vector2 endValue, float duration)
        {
            return Tweener.Create(target, duration, () =>
            {
                Vector2 a = target.position;
                return e => target.MovePosition(new Vector2(Lerp(a.x, endValue.x, e), Lerp(a.y, endValue.y, e)));
            });
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return Tweener.Create(target, duration, () =>
            {
                Quaternion a = target.rotation;
                return e => target.rotation = e == 1f ? endValue : Quaternion.SlerpUnclamped(a, endValue, e);
            });
        }

        // Moves through the points after the start position at even speed along the path; tells each
        // waypoint reached (0 is the start position).
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            // This stub never reads pathMode, and DOTween's default arguments for pathType,
            // pathMode and resolution are missing, so callers must pass all three.
            Tweener t = null;
            t = Tweener.Create(target, duration, () =>
            {
                List<Vector3> wps = new List<Vector3> { target.position };
                wps.AddRange(path);
                List<Vector3> pts = new List<Vector3> { wps[0] };
                List<float> len = new List<float> { 0f };
                float[] wpLen = new float[wps.Count];
                int steps = pathType == PathType.Linear ? 1 : resolution;
                for (int i = 1; i < wps.Count; i++)
                {
                    for (int s = 1; s <= steps; s++)
                    {
                        Vector3 p = s == steps ? wps[i] : CatmullRom(wps[Math.Max(i - 2, 0)], wps[i - 1], wps[i], wps[Math.Min(i + 1, wps.Count - 1)], s / (float)steps);
                        len.Add(len[len.Count - 1] + Vector3.Distance(pts[pts.Count - 1], p));
                        pts.Add(p);
                    }
                    wpLen[i] = len[len.Count - 1];
                }
                int reached = -1;
                return e =>
                {
                    float l = e * len[len.Count - 1];
                    int k = 1;
                    while (k < pts.Count - 1 && len[k] < l)
                        k++;
                    float seg = len[k] - len[k - 1];
                    target.position = e == 1f ? pts[pts.Count - 1] : Vector3.LerpUnclamped(pts[k - 1], pts[k], seg > 0f ? (l - len[k - 1]) / seg : 1f);
                    while (reached + 1 < wps.Count && wpLen[reached + 1] <= l)
                    {
                        reached++;
                        if (t.onWaypointChange != null)
                            t.onWaypointChange(reached);
                    }
                };
            });
            return t;
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
        }

        // Plays the paused tweens of this transform; returns how many.
        public static int DOPlay(this Transform target)
        {
            int n = 0;
            foreach (Tween t in DOTweenComponent.Live())
            {
                if (t.target == target && t.active && t.paused)
                {
                    t.paused = false;
                    n++;
                }
            }
            return n;
        }

        // Kills the live tweens of this transform without completing them; returns how many.
        public static int DOKill(this Transform target)
        {
            // DOTween's DOKill also takes an optional complete flag, which this stub lacks.
            int n = 0;
            foreach (Tween t in DOTweenComponent.Live())
            {
                if (t.target == target && t.active)
                {
                    t.Kill();
                    n++;
                }
            }
            return n;
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return Tweener.Create(target, duration, () =>
            {
                float a = target.orthographicSize;
                return e => target.orthographicSize = Lerp(a, endValue, e);
            });
        }

        // Shakes the camera's local position in x/y: about vibrato points a second, each roughly opposite
        // the last (turned by up to randomness degrees), strength falling to 0, ending at the start position.
        public static Tweener DOShakePosition(this Camera target, float duration, float strength, int vibrato, float randomness)
        {
            // This stub always falls off to 0 and has no default arguments; DOTween's
            // DOShakePosition lets strength fade only when its fadeOut argument is true, which is
            // its default.
            Tweener t = Tweener.Create(target, duration, () =>
            {
                Transform tr = target.transform;
                int n = Math.Max(2, (int)(vibrato * duration));
                Vector3[] pts = new Vector3[n + 1];
                pts[0] = pts[n] = tr.localPosition;
                float angle = UnityEngine.Random.Range(0f, 360f);
                for (int i = 1; i < n; i++)
                {
                    float s = strength * (n - i) / n;
                    pts[i] = pts[0] + new Vector3(MathF.Cos(angle * Mathf.Deg2Rad) * s, MathF.Sin(angle * Mathf.Deg2Rad) * s, 0f);
                    angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                }
                return e =>
                {
                    float f = e * n;
                    int i = Math.Min((int)f, n - 1);
                    tr.localPosition = Lerp(pts[i], pts[i + 1], e == 1f ? 1f : f - i);
                };
            });
            t.ease = Ease.Linear;
            return t;
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return Tweener.Create(target, duration, () =>
            {
                Color a = target.color;
                return e => target.color = Lerp(a, endValue, e);
            });
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        // Fades the alpha only; the colour channels stay as they are.
        static Tweener Fade(UnityEngine.Object target, Func<Color> get, Action<Color> set, float endValue, float duration)
        {
            return Tweener.Create(target, duration, () =>
            {
                float a = get().a;
                return e =>
                {
                    Color c = get();
                    c.a = Lerp(a, endValue, e);
                    set(c);
                };
            });
        }
    }
}
