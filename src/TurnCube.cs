/*
 * When a Player-tagged collider enters this trigger, c1 is turned with a DOTween tween toward the
 * rotation set by the three Euler angle fields.
 */
using DG.Tweening;
using UnityEngine;

public class TurnCube : MonoBehaviour
{
    public float parentFloat_01;
    public float parentFloat_02;
    public float parentFloat_03;
    public GameObject c1;
    private GameObject cubes;

    void Start()
    {
        cubes = GameObject.Find("Cubes");
    }


    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            // The tween moves to the target rotation over 1 second, and another entry starts a new
            // tween toward the same angles.
            c1.transform.DORotateQuaternion(Quaternion.Euler(parentFloat_01, parentFloat_02, parentFloat_03), 1);
        }
    }
}
