/*
 * Fetches and caches the Animator on the same object during Awake.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[AddComponentMenu("孤独星球/机关/箱子/动画")]
public class ItemBoxAnimUnitAnimator : MonoBehaviour
{
    Animator anim;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }
}
