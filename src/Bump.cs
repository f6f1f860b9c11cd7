/*
 * Charges the main body toward a target in timed phases and refuses a new cast while one runs.
 * Cast starts BumpMove, which tints the body red over preTime and then tweens the Rigidbody2D to
 * target's position over duration. When that tween completes, AftarBump fades the body back to
 * white over laterTime and then clears isBumping.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Immersion;

[DisallowMultipleComponent]
public class Bump : MonoBehaviour {

    //上一次冲击的位置
    public Transform target;

    [SerializeField]
    private Rigidbody2D mainBody;
    [SerializeField]
    private float preTime;
    [SerializeField]
    private float duration;
    [SerializeField]
    private float laterTime;
    //同一个技能实例是否正在释放
    private bool isBumping = false;
    //主体的SR
    private SpriteRenderer sr;
    // Use this for initialization
    void Start()
    {
        sr = mainBody.GetComponent<SpriteRenderer>();
    }


    public bool Cast()
    {
        if (!isBumping)
        {
            isBumping = true;

            StartCoroutine(BumpMove());
            return true;
        }
        else
        {
            return false;
        }
    }

    void BeforeBump()
    {
        if (sr != null)
        sr.DOColor(Color.red, preTime);
    }
    IEnumerator BumpMove()
    {
        BeforeBump();
        yield return new WaitForSeconds(preTime);

        // target.position is read once, when the tween is created after the preTime wait, so
        // moving target during the charge does not change where the body goes.
        mainBody.DOMove(target.position, duration).SetEase(Ease.InExpo).OnComplete(()=> {
            StartCoroutine(AftarBump());
        });
    }
    
    IEnumerator AftarBump()
    {
        if (sr != null)
            sr.DOColor(Color.white, laterTime);
        yield return new WaitForSeconds(laterTime);
        isBumping = false;
    }
}
