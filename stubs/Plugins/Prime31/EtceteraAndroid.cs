// Stand-in for Prime31 Etcetera's EtceteraAndroid (alerts, email composer, review page): each call is logged.
using UnityEngine;

public static class EtceteraAndroid
{
	public static void showAlert(string title, string message, string positiveButton)
	{
		Debug.Log("EtceteraAndroid alert: " + title + " | " + message + " [" + positiveButton + "]");
	}

	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		Debug.Log("EtceteraAndroid email composer: to " + toAddress + ", subject \"" + subject + "\"");
	}

	public static void openReviewPageInPlayStore(bool openInBrowser)
	{
		Debug.Log("EtceteraAndroid review page in Play Store");
	}
}
