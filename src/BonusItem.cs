/*
 * A BonusItem builds a BonusItemData that describes an offer for the current level. The data keeps
 * a reference to its item, so calling Select on it routes back to that item's Select along with
 * the data.
 */
using UnityEngine;

public class BonusItemData
{
	public string itemName;
	public int count;
	public int index;
	
	protected BonusItem _item;
	
	public BonusItemData(BonusItem i)
	{
		_item = i;	
	}
	
	public void Select(LevelManager m, Vector3 pos)
	{
		_item.Select(m, this, pos);
	}
}

public abstract class BonusItem : ScriptableObject
{
	public abstract BonusItemData GetData(LevelManager m);
	
	public abstract void Select(LevelManager m, BonusItemData d, Vector3 pos);
}
