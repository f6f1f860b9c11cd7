/*
 * Holds a Spine animation frozen from Start on; BeginProject resets it and plays storyprojection
 * once on track 0 at normal speed.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class SlideProjector : MonoBehaviour {

    SkeletonAnimation anim;
    
	// Use this for initialization
	void Start () {
        anim = GetComponent<SkeletonAnimation>();

        anim.timeScale = 0;
	}
	
    public void BeginProject()
    {
        anim.Reset();
        anim.timeScale = 1;
        anim.state.SetAnimation(0, "storyprojection", false);
    }
}
