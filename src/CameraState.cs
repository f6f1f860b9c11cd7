/*
 * Base for camera states, which holds the owning CameraControl and provides empty Update and Exit
 * hooks.
 */
using UnityEngine;

public abstract class CameraState
{
    protected CameraControl camera;

    public CameraState(CameraControl camera)
    {
        this.camera = camera;
    }

    public virtual void Update() { }

    public virtual void Exit() { }
}
