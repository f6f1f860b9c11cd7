/*
 * Forwards sound and death calls from a child object to the parent's PlayerController and its
 * audio unit. The parameterless private methods have the form that Unity animation events call by
 * name.
 */
using UnityEngine;

public class PlayerClipEvt : MonoBehaviour {
    PlayerController player;

	// Use this for initialization
	void Start () {
        // Needs a parent that has a PlayerController; player.audio is filled in
        // PlayerController.Start.
        player = transform.parent.GetComponent<PlayerController>();
	}

    private void SoundWalk()
    {
        player.audio.PlayWalk();
    }

    private void SoundIdle()
    {
        // Stop comes from the AudioUnit base, not from PlayerAudioUnit.
        player.audio.Stop();
    }

    private void SoundChangeBall()
    {
        player.audio.PlayChangeBall();
    }

    private void UseDeath()
    {
        player.Death();
    }

    private void SoundFallDeath()
    {
        player.audio.PlayFallDeath();
    }

    private void SoundNormalDeath()
    {
        player.audio.PlayNormalDeath();
    }
}
