using UnityEngine;
using Immersion;

/// <summary>
/// Empty component with no behaviour.
/// </summary>
public class EntityManager : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
