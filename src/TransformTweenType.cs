/// <summary>
/// Picks which transform property a tween changes: position, rotation or scale.
/// </summary>
public enum TransformTweenType
{
	POSITION,
	ROTATION,
	SCALE
}
