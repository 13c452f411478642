/// <summary>
/// Three kinds of freebie as enum values, numbered zero to two.
/// </summary>
public enum FreebieType
{
	VIDEO,
	FACEBOOK,
	TWITTER
}
