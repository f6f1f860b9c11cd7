/*
 * Replays a randomly picked one-shot Spine smoke animation on a timer.
 */
using UnityEngine;

[AddComponentMenu("孤独星球/装饰/岩浆/烟雾spine动画")]
[RequireComponent(typeof(SkeletonAnimation))]
public class LavaSmokeAnimUnitSpine : MonoBehaviour
{
    private SkeletonAnimation anim;

    private void Awake()
    {
        this.anim = GetComponent<SkeletonAnimation>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // The delay (1–5 s) and the integer period (10–19 s) are picked once. The string must
        // match PlayRandAnim's name.
        this.InvokeRepeating("PlayRandAnim", Random.Range(1f, 5f), Random.Range(10, 20));
    }

    private void PlayRandAnim()
    {
        this.anim.Reset();
        // Integer Random.Range excludes its maximum, so the animation name is only "1" or "2".
        this.anim.state.SetAnimation(0, (Random.Range(1,3)).ToString(), false);
    }
}
