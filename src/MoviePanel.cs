/*
 * Plays the show or hide state of the black-border Animator, chosen by state name.
 */
using UnityEngine;

public class MoviePanel : MonoBehaviour {
    [SerializeField]
    private Animator blackBorderAnim;

    public void ShowBlackBorder()
    {
        blackBorderAnim.Play("show border");
    }

    public void HideBlackBorder()
    {
        blackBorderAnim.Play("hide border");
    }
}
