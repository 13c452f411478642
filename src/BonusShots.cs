/*
 * Offers shotCount extra shots, which are added through LevelManager.AddShots when selected.
 */
using UnityEngine;

public class BonusShots : BonusItem
{
	public int shotCount;
	
	public override BonusItemData GetData(LevelManager m)
	{
		BonusItemData d = new BonusItemData(this);
		
		d.itemName = "More shots";
		d.count = shotCount;
		return d;
	}
	
	public override void Select (LevelManager m, BonusItemData d, Vector3 pos)
	{
		m.AddShots(d.count);
	}
}
