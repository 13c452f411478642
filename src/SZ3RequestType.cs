/// <summary>
/// Holds a single member, NONE, which is also the default value.
/// </summary>
public enum SZ3RequestType
{
	NONE
}
