using UnityEngine;
using UnityEngine.UI;

public class UIOptionsPopup : UIPopup
{
	public TweenVisible backgroundDim;
	public GameObject spookyModeParent;
	public Toggle spookyModeToggle;

	public override void Show(System.Action callback, float additionalDelay)
	{
		Debug.Log ("yyxx: UIOptionsPopup  Show dsdf ");
		AndroidJavaClass jcv = new AndroidJavaClass("com.yyxx.infa.u2jgame");
		jcv.CallStatic("showPosAds", new object[] { "intervalmainmenu", "Menu Awake  intervalmainmenu" });

		backgroundDim.Show();
		// The spooky option appears only during Halloween and after the prompt has been shown
		// once.
		spookyModeParent.SetActive(Holidays.isHalloween && UIJumpScare.hasShownSpookyModePrompt);
		spookyModeToggle.isOn = UIJumpScare.spookyMode;

		base.Show(callback, additionalDelay);
		
		// The popup is title/options. Its own children are looked up, so a later Show also finds
		// them once hidden (GameObject.Find sees active objects only).
		transform.Find("email").gameObject.active = false;
		transform.Find("contact").gameObject.active = false;
		transform.Find("version").gameObject.active = false;
	}
	
	public override void Hide (System.Action callback, float additionalDelay)
	{
		backgroundDim.Hide();
		base.Hide (callback, additionalDelay);
	}

	public void ToggleSpookyMode(bool on)
	{
		// Assigns only on an actual change, so setting isOn in Show does not trigger a redundant
		// assignment.
		if(UIJumpScare.spookyMode == on)
			return;

		UIJumpScare.spookyMode = on;
	}
}
