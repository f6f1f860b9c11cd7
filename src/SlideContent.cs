/*
 * Fades this object's sprite in or out over duration with DOTween; Show and Hide depend on Start
 * having cached the renderer.
 */
using UnityEngine;
using DG.Tweening;

public class SlideContent : MonoBehaviour
{
    SpriteRenderer sprite;
    [SerializeField]
    private float duration=1;

    // Use this for initialization
    void Start()
    {
        sprite = GetComponent<SpriteRenderer>();
    }

    public void Show()
    {
        sprite.DOFade(1, duration);
    }

    public void Hide()
    {
        sprite.DOFade(0, duration);
    }
}
