/// <summary>
/// Implemented by whatever handles the Android back button while it is registered with BackButtonRegister.
/// </summary>
public interface IBackButtonListener
{
	void OnBackButtonClicked();
}
