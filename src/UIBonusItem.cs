/*
 * Roulette entry that shows an item's name and count, places the roulette marker at an offset from
 * itself, and passes that same spot to its data when selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBonusItem : MonoBehaviour
{
	public Text text;
	public Text count;
	public Vector3 markerPosition;
	
	protected Vector3 _worldMarkerPosition;
	protected BonusItemData _data;

	public void SetData(BonusItemData d)
	{
		text.text = d.itemName;
		count.text = "x" + d.count;
		_data = d;
		_worldMarkerPosition = transform.TransformPoint(markerPosition);
	}

	public void PlaceMarker(Transform marker)
	{
		// markerPosition is added as a plain world offset, so the item's rotation and scale do not
		// affect where the marker lands.
		marker.position = transform.position + markerPosition;
	}

	public void Select(LevelManager m)
	{
		_data.Select(m, transform.position + markerPosition);
	}
}
