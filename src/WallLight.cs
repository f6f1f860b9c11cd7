/*
 * Shows or hides the wall light once at Start based on GameManager's isHighQuality flag; later
 * changes to the flag are not applied.
 */
using UnityEngine;

public class WallLight : MonoBehaviour {

    [SerializeField]
    private GameObject wallLight;

	// Use this for initialization
	void Start () {
        if (GameManager.Instance.isHighQuality)
        {
            wallLight.SetActive(true);
        }
        else
        {
            wallLight.SetActive(false);
        }
	}
}
