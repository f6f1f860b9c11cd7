/*
 * Marks an object that fades while something overlaps it. Start makes its collider a kinematic
 * trigger and skips collisions with the listed colliders. SetTransparent tints its sprites and
 * mesh materials with transparentColor, and SetOpaque sets them back to white. OcclusionDetect
 * calls both from its trigger events.
 */
using UnityEngine;
using UnityEngine.Events;

[DisallowMultipleComponent]
[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(Rigidbody2D))]
public class Occlusion : MonoBehaviour {
    [SerializeField]
    private Color transparentColor;
    [SerializeField]
    private SpriteRenderer[] sprites;
    [SerializeField]
    private MeshRenderer[] spineMeshs;
    [SerializeField]
    private Collider2D[] ignoreColliders;

    void Start()
    {
        GetComponent<Collider2D>().isTrigger = true;
        // The kinematic Rigidbody2D lets trigger callbacks fire against a detector that carries
        // only a collider.
        GetComponent<Rigidbody2D>().isKinematic = true;

        var selfCollider = GetComponent<Collider2D>();
        for (int i = 0; i < ignoreColliders.Length; i++)
        {
            Physics2D.IgnoreCollision(selfCollider, ignoreColliders[i]);
        }
    }

    public void SetTransparent()
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].color = transparentColor;
        }
        for (int i = 0; i < spineMeshs.Length; i++)
        {
            // Accessing .material gives each renderer its own material instance, so the tint does
            // not spread to other objects sharing the material.
            spineMeshs[i].material.SetColor("_Color", transparentColor);
        }
    }

    public void SetOpaque()
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].color = Color.white;
        }
        for (int i = 0; i < spineMeshs.Length; i++)
        {
            spineMeshs[i].material.SetColor("_Color", Color.white);
        }
    }
}
