/*
 * Spawn clones each SpawnMoveControl under this object at its template's position. It subscribes
 * each clone's DestroyMe to the player's relive event, so a relive removes the clone, and
 * activates the clone's targets after a 0.1 s delay.
 */
using UnityEngine;
using Immersion;

/// <summary>
/// 自动刷新预制体
/// </summary>
public class BossSpawner : MonoBehaviour
{
    public void Spawn()
    {
        var src = GetComponentsInChildren<SpawnMoveControl>();
        foreach (var item in src)
        {
            SpawnMoveControl spawn = Instantiate(item.gameObject).GetComponent<SpawnMoveControl>();
            spawn.transform.position = item.transform.position;
            GameManager.Instance.Player.reliveEvt += spawn.DestroyMe;
            this.WaitToDo(() =>
            {
                spawn.ActiveTargets();
            },
            0.1f);
        }
    }
}
