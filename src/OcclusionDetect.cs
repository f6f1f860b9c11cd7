/*
 * Trigger that fades Occlusion-tagged objects while it overlaps them, making them transparent on
 * enter and opaque on exit. Each tagged object must carry an Occlusion component.
 */
using UnityEngine;
using UnityEngine.Events;

[DisallowMultipleComponent]
[RequireComponent(typeof(Collider2D))]
public class OcclusionDetect : MonoBehaviour {
    void Start()
    {
        GetComponent<Collider2D>().isTrigger = true;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("Occlusion"))
        {
            other.GetComponent<Occlusion>().SetTransparent();
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Occlusion"))
        {
            other.GetComponent<Occlusion>().SetOpaque();
        }
    }
}
