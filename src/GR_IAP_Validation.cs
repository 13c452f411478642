/// <summary>
/// Purchase validation result, UNKNOWN being the zero default, plus a callback receiving it.
/// </summary>
public enum GR_IAP_Validation
{
	UNKNOWN,
	SUCCESS,
	FAILED
}

public delegate void Validation_CallBack(GR_IAP_Validation result);
