// Replacement for DOTween: the "[DOTween]" object, made on first use, whose Update advances every live tween.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal class DOTweenComponent : MonoBehaviour
    {
        static GameObject host;
        static List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (host == null)
            {
                host = new GameObject("[DOTween]");
                host.AddComponent<DOTweenComponent>();
                UnityEngine.Object.DontDestroyOnLoad(host);
                tweens = new List<Tween>();
            }
            tweens.Add(t);
        }

        internal static List<Tween> Live()
        {
            return host == null ? new List<Tween>() : tweens;
        }

        /// <summary>
        /// Tweens advance only here, by scaled Time.deltaTime; DOTween can also update in
        /// LateUpdate, FixedUpdate or unscaled time.
        /// </summary>
        void Update()
        {
            List<Tween> list = tweens;
            foreach (Tween t in list.ToArray())
                t.Update(Time.deltaTime);
            list.RemoveAll(t => !t.active);
        }
    }
}
