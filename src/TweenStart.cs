/*
 * When the component starts, it starts one tween on its own transform. It chooses position,
 * rotation or scale from type and hands transformValue to the matching call on tweenSettings; any
 * other type value starts nothing.
 */
using UnityEngine;

public class TweenStart : MonoBehaviour
{
    public Vector3 transformValue;

    public TransformTweenType type;
    public SerializedGoKitSettings tweenSettings; 


	void Start()
    {
        switch (type)
        {
            case TransformTweenType.POSITION:
                tweenSettings.LocalPositionTo(transform, transformValue);
                break;
            case TransformTweenType.ROTATION:
                tweenSettings.LocalRotationTo(transform, transformValue, null, 0f, false, true);
                break;
            case TransformTweenType.SCALE:
                tweenSettings.ScaleTo(transform, transformValue);
                break;
        }
	}
}
