/// <summary>
/// COLOR tweens a colour property; FLOAT (any other value) a float property.
/// </summary>
public enum MaterialTweenType
{
	COLOR,
	FLOAT
}
