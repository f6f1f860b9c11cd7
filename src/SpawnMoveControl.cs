/*
 * Reveals a set of target objects with an optional animator and spawn sound, and can destroy
 * itself, unhooking from the player's relive event when destroyed.
 */
using UnityEngine;
using Immersion;

public class SpawnMoveControl : MonoBehaviour {

    public GameObject[] targets;

    [Header("音效")]
    public AudioClip soundSpawn;

    private void OnDestroy()
    {
        // When no object is tagged Player, the unhook is skipped; removing a handler that was
        // never added leaves the event unchanged.
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player)
        {
            player.GetComponent<PlayerController>().reliveEvt -= this.DestroyMe;
        }
    }

    public void ActiveTargets()
    {
        foreach (var item in targets)
        {
            item.SetActive(true);
        }

        Animator anim = GetComponent<Animator>();
        if (anim)
        {
            anim.enabled = true;
        }

        if (soundSpawn)
        {
            AudioSource.PlayClipAtPoint(soundSpawn, this.transform.position);
        }
    }

    public void DestroyMe()
    {
        Destroy(this.gameObject);
    }
}
