/*
 * Emits a burst of count particles when a Player-tagged collider enters this trigger. It then
 * blocks more bursts until the callback handed to WaitToDo, with spawnInterval, sets isEmitable
 * back to true.
 */
using UnityEngine;
using Immersion;

[AddComponentMenu("孤独星球/装饰/草丛/粒子")]
[RequireComponent(typeof(ParticleSystem))]
public class GrassParticle : MonoBehaviour
{
    private ParticleSystem parti;
    [SerializeField, Tooltip("出现的粒子数量")] private int count = 3;
    [SerializeField, Tooltip("再次经过该处可以出现粒子的时间间隔")] private float spawnInterval = 15f;
    private bool isEmitable = true;

    // Start is called before the first frame update
    void Start()
    {
        this.parti = GetComponent<ParticleSystem>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(!this.isEmitable)
        {
            return;
        }
        if (collision.CompareTag("Player"))
        {
            parti.Emit(this.count);
            // Cleared before scheduling, so further entries during the wait emit nothing.
            this.isEmitable = false;
            this.WaitToDo(() => { this.isEmitable = true; return; }, this.spawnInterval);
        }
    }
}
