/*
 * Declares a private Attack method with an empty body, so calling it has no effect.
 */
using UnityEngine;
public class NeedleLurkerClipEvt : MonoBehaviour
{    
    private void Attack()
    {

    }
}
