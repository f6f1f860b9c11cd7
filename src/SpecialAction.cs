/*
 * Fires inspector-set grab and release events. Grab returns true only when releaseEvt has
 * persistent listeners, because listeners added from code are not counted.
 */
using UnityEngine;
using UnityEngine.Events;

[DisallowMultipleComponent]
public class SpecialAction : MonoBehaviour {

    [SerializeField]
    private UnityEvent grabEvt;
    [SerializeField]
    private UnityEvent releaseEvt;

    public bool Grab()
    {
        grabEvt.Invoke();

        if (releaseEvt.GetPersistentEventCount()==0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void Release()
    {

        releaseEvt.Invoke();
    }

}
