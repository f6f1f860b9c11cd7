/*
 * Tracks per-frame displacement: subclasses call GetOffset each frame, so offset holds the
 * movement since the previous call, seeded in Start.
 */
using UnityEngine;
using DG.Tweening;

[DisallowMultipleComponent]
public class MoveUnit : MonoBehaviour
{
    protected Vector2 lastPos;
    [HideInInspector]
    public Vector2 offset;

    protected virtual void Start()
    {
        lastPos = transform.position;
    }
    protected void GetOffset()
    {
        offset = (Vector2)transform.position - lastPos;
        lastPos = transform.position;
    }

}
