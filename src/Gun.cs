using UnityEngine;

/// <summary>
/// Attaching this does nothing at run time; both methods are empty.
/// </summary>
public class Gun : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
