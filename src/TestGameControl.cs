/*
 * PlayBoss, called from TestFight on pickup, activates and plays every assigned particle system,
 * then activates every assigned boss object.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class TestGameControl : MonoBehaviour
{

    public ParticleSystem[] particles;
    public GameObject[] bosses;
    public void PlayBoss()
    {
        foreach (ParticleSystem particle in this.particles)
        {
            particle.gameObject.SetActive(true);
            particle.Play();
        }
        foreach (GameObject boss in this.bosses)
        {
            boss.SetActive(true);
        }
    }
}
