/*
 * Shifts this object along x each frame by a fraction of the camera's horizontal movement since
 * the last frame. Initialize must supply the camera and fraction before the first LateUpdate; 1
 * keeps pace with the camera, 0 leaves the object fixed.
 */
using UnityEngine;

public class ParallaxObject : MonoBehaviour
{
    protected Transform   _transform;
    protected Transform   _cameraTransform;
    protected float       _parallaxPercent;
    protected Vector3     _lastCameraPosition;

    public void Initialize( Transform cam, float percent )
    {
        _transform = transform;
        _cameraTransform = cam;
        _parallaxPercent = percent;
        _lastCameraPosition = _cameraTransform.position;
    }

    void LateUpdate()
    {
        // Calculate our amount of movement
        float   xdif = _cameraTransform.position.x - _lastCameraPosition.x;

        // Update our position
        _transform.position += new Vector3( xdif * _parallaxPercent, 0.0f, 0.0f );

        // Update cache
        _lastCameraPosition = _cameraTransform.position;
    }
}
