/*
 * Passes NoramalAttack calls on to the UseWeapon in a parent object, which applies the damage.
 */
using UnityEngine;

public class WeaponAniamtionBind : MonoBehaviour {

    UseWeapon useWeapon;
	// Use this for initialization
	void Start () {
        useWeapon = GetComponentInParent<UseWeapon>();
	}
	
	public void NoramalAttack()
    {
        useWeapon.AnimationAttackEvent();
    }
}
