/*
 * Trigger area that watches the Player-tagged collider. It clears CameraCanMove once the player is
 * within 0.009 units of the area's centre in x and y, and sets it again when the player leaves the
 * trigger.
 */
using UnityEngine;

public class FreeAreaDete : MonoBehaviour
{
	[HideInInspector]
	public bool CameraCanMove;
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform.tag == "Player")
        {
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.transform.tag == "Player")
        {
            // Uses this object's own z, so only the x and y distance counts.
            Vector3 vec = new Vector3(other.transform.position.x, other.transform.position.y, transform.position.z);
            if (Vector3.Distance(vec, transform.position) < 0.009f)
            {
                CameraCanMove = false;
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.transform.tag == "Player")
        {
            CameraCanMove = true;
        }
    }
}
