/*
 * Turns its collider into a trigger and raises hitEvt whenever an object tagged Bullet enters it,
 * if any handler is subscribed.
 */
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(Collider2D))]
public class AntiBullet : MonoBehaviour
{

    public delegate void VoidFunc();
    public event VoidFunc hitEvt;

    void Start()
    {
        GetComponent<Collider2D>().isTrigger = true;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Bullet") && hitEvt != null)
        {
            hitEvt();
        }
    }

}
