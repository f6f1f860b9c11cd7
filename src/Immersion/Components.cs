using System.Collections;
using UnityEngine;

namespace Immersion
{
    /// <summary>
    /// Small helpers for components: delayed calls, tag lists, fades and the detection fan mesh.
    /// Every coroutine runs on the owner given, so the owner's StopAllCoroutines (or deactivating it)
    /// cancels it.
    /// </summary>
    public static class Components
    {
        #region 延时执行
        /// <summary>
        /// Calls action after seconds of scaled time.
        /// </summary>
        public static Coroutine WaitToDo(this MonoBehaviour owner, VoidFunc action, float seconds)
        {
            return owner.StartCoroutine(WaitToDoCoroutine(action, seconds));
        }

        /// <summary>
        /// The same as the extension form, for a plain call by simple name: `using static
        /// Immersion.Components` brings no extension method into simple-name lookup.
        /// </summary>
        public static Coroutine WaitToDo<T>(T owner, VoidFunc action, float seconds) where T : MonoBehaviour
        {
            return owner.StartCoroutine(WaitToDoCoroutine(action, seconds));
        }

        /// <summary>
        /// Calls action in the next frame, after the coroutines of that frame resume.
        /// </summary>
        public static Coroutine WaitNextFrame(MonoBehaviour owner, VoidFunc action)
        {
            return owner.StartCoroutine(WaitNextFrameCoroutine(action));
        }

        /// <summary>
        /// Calls action at the end of the current frame, after every Update and LateUpdate.
        /// </summary>
        public static Coroutine WaitEndOfFrame(MonoBehaviour owner, VoidFunc action)
        {
            return owner.StartCoroutine(WaitEndOfFrameCoroutine(action));
        }

        /// <summary>
        /// Stops coroutine on owner when there is one; a null handle is left alone.
        /// </summary>
        public static void StopNotNullCoroutine(MonoBehaviour owner, Coroutine coroutine)
        {
            if (coroutine != null)
            {
                owner.StopCoroutine(coroutine);
            }
        }

        private static IEnumerator WaitToDoCoroutine(VoidFunc action, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        private static IEnumerator WaitNextFrameCoroutine(VoidFunc action)
        {
            yield return null;
            action();
        }

        private static IEnumerator WaitEndOfFrameCoroutine(VoidFunc action)
        {
            yield return new WaitForEndOfFrame();
            action();
        }
        #endregion

        #region 标签
        /// <summary>
        /// True when the component's object has one of tags. An unset list matches nothing.
        /// </summary>
        public static bool CompareTags(this Component component, string[] tags)
        {
            return CompareTags(component.gameObject, tags);
        }

        public static bool CompareTags(this GameObject gameObject, string[] tags)
        {
            if (tags == null)
            {
                return false;
            }
            for (int i = 0; i < tags.Length; i++)
            {
                if (gameObject.CompareTag(tags[i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The same as the extension form, for a plain call by simple name (see WaitToDo).
        /// </summary>
        public static bool CompareTags<T>(T component, string[] tags) where T : Component
        {
            return CompareTags(component.gameObject, tags);
        }
        #endregion

        #region 颜色渐变
        /// <summary>
        /// Fades the alpha of every sprite from its present value to alpha over seconds.
        /// </summary>
        public static Coroutine ChangeAlpha(MonoBehaviour owner, SpriteRenderer[] sprites, float alpha, float seconds)
        {
            return owner.StartCoroutine(ChangeAlphaCoroutine(sprites, alpha, seconds));
        }

        /// <summary>
        /// Lerps the sprite's colour from its present value to color over seconds.
        /// </summary>
        public static Coroutine ChangeColor(this MonoBehaviour owner, SpriteRenderer sprite, Color color, float seconds)
        {
            return owner.StartCoroutine(ChangeColorCoroutine(sprite, color, seconds));
        }

        private static IEnumerator ChangeAlphaCoroutine(SpriteRenderer[] sprites, float alpha, float seconds)
        {
            float[] from = new float[sprites.Length];
            for (int i = 0; i < sprites.Length; i++)
            {
                from[i] = sprites[i].color.a;
            }
            float time = 0;
            while (time < seconds)
            {
                for (int i = 0; i < sprites.Length; i++)
                {
                    SetAlpha(sprites[i], Mathf.Lerp(from[i], alpha, time / seconds));
                }
                yield return null;
                time += Time.deltaTime;
            }
            for (int i = 0; i < sprites.Length; i++)
            {
                SetAlpha(sprites[i], alpha);
            }
        }

        private static void SetAlpha(SpriteRenderer sprite, float alpha)
        {
            Color color = sprite.color;
            color.a = alpha;
            sprite.color = color;
        }

        private static IEnumerator ChangeColorCoroutine(SpriteRenderer sprite, Color color, float seconds)
        {
            Color from = sprite.color;
            float time = 0;
            while (time < seconds)
            {
                sprite.color = Color.Lerp(from, color, time / seconds);
                yield return null;
                time += Time.deltaTime;
            }
            sprite.color = color;
        }
        #endregion

        #region 网格
        /// <summary>
        /// Puts a flat fan of radius and angle (degrees) on the owner's MeshFilter, its tip at the
        /// owner's origin and centred on the local x axis, so the owner's rotation aims it. One
        /// triangle per 5 degrees at most.
        /// </summary>
        public static Mesh CreateSectorMesh(MonoBehaviour owner, float radius, float angle)
        {
            int segments = Mathf.Max(1, Mathf.CeilToInt(angle / 5));
            Vector3[] vertices = new Vector3[segments + 2];
            int[] triangles = new int[segments * 3];
            vertices[0] = Vector3.zero;
            float start = -angle / 2;
            for (int i = 0; i <= segments; i++)
            {
                float rad = (start + angle * i / segments) * Mathf.Deg2Rad;
                vertices[i + 1] = new Vector3(Mathf.Cos(rad) * radius, Mathf.Sin(rad) * radius, 0);
            }
            // Clockwise seen from the camera (looking along +z), so the fan faces it.
            for (int i = 0; i < segments; i++)
            {
                triangles[i * 3] = 0;
                triangles[i * 3 + 1] = i + 2;
                triangles[i * 3 + 2] = i + 1;
            }

            Mesh mesh = new Mesh();
            mesh.vertices = vertices;
            mesh.triangles = triangles;

            MeshFilter filter = owner.GetComponent<MeshFilter>();
            if (filter == null)
            {
                filter = owner.gameObject.AddComponent<MeshFilter>();
            }
            filter.mesh = mesh;
            return mesh;
        }
        #endregion
    }
}
