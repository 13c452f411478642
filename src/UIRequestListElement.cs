/*
 * One row of the request list, reading its request from the parent's items at its own index.
 * Initialize draws it at once, and Accept and Delete act on that request directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRequestListElement : UIListElement<SZ3FacebookRequest>
{
	public UIFacebookUser sender;
	public Text message;

	// ============================================
	// METHODS
	// ============================================

	public void Accept()
	{
		_list.items[_index].Accept();
	}

	public void Delete()
	{
		_list.items[_index].Delete();
	}


	// ============================================
	// OVERRIDES
	// ============================================

	public override void Initialize(UIList<SZ3FacebookRequest> parent, int listIndex)
	{
		base.Initialize(parent, listIndex);
		Refresh();
	}

	public override void Refresh()
	{
		base.Refresh();
		sender.user = _list.items[_index].sender;
		message.text = _list.items[_index].message;
	}
}
