/*
 * Switches itself off on any frame with no current crate, and a click opens the shared crate popup
 * for that crate with its background shown.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UILootCrateButton : MonoBehaviour, IPointerClickHandler
{
	protected void Update()
	{
		if(LootCrateManager.currentCrate == null)
		{
			gameObject.SetActive(false);
			return;
		}
	}

	public void OnPointerClick(PointerEventData data)
	{
		UIPersistentElements.instance.cratePopup.Show(LootCrateManager.currentCrate, null, null, true);
	}
}
