/*
 * On an enabled click, sends the named message to target, and a missing receiver is ignored.
 */
using UnityEngine;

public class UIMessageButton : UIButton
{
	public GameObject target;
	public string message;

	protected override void OnClick ()
	{
		base.OnClick ();

		if(!_buttonEnabled)
			return;

		if(target == null)
			return;

		target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}
}
