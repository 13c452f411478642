/*
 * Offers points toward zombie goals. GetData picks a goal by selection type, falling back to a
 * random one, and sizes the count; Select adds those points through the HUD to the chosen goal, or
 * to every goal for ALL.
 */
using System;
using UnityEngine;

public class BonusPoints : BonusItem
{
	public BonusPointSelectionType selectionType;
	public BonusPointCountType countType;
	public int countValue;
	public int bonusCount;
	
	public override BonusItemData GetData(LevelManager m)
	{
		ZombieGoal[] goals = m.zombieGoals;
		BonusItemData d = new BonusItemData(this);
		
		if(selectionType == BonusPointSelectionType.ALL)
		{
			d.itemName = "Points for all zombies";
			int count = 0;
			for(int i = 0;i < goals.Length;++i)
			{
				// ALL sizes the bonus by the largest remaining count among the goals.
				if(goals[i].remaining > count)
					count = goals[i].remaining;
			}
			
			d.count = GetCount(count);
			return d;
		}
		
		int index = -1;
		
		switch(selectionType)
		{
			// Picks the first goal with the highest remaining count; if none is above zero, index
			// stays -1 and a random goal is used.
			case BonusPointSelectionType.MOSTNEEDED:
				int largestCount = 0;
				
				for(int i = 0;i < goals.Length;++i)
				{
					if(goals[i].remaining > largestCount)
					{
						largestCount = goals[i].remaining;
						index = i;
					}
				}
			
				break;
			case BonusPointSelectionType.LEASTNEEDED:
				int smallestCount = int.MaxValue;
				bool allZero = true;
				for(int i = 0;i < goals.Length;++i)
				{
					if(goals[i].remaining > 0)
						allZero = false;
					
					// A finished goal is passed over, so the bonus goes to one still open.
					if(goals[i].remaining > 0 && goals[i].remaining < smallestCount)
					{
						smallestCount = goals[i].remaining;
						index = i;
					}
				}
				
				if(allZero)
					index = -1;
				
				break;
		}
		
		// Selection types not handled above also land here and get a random goal.
		if(index == -1)
			index = UnityEngine.Random.Range(0, goals.Length);
		
		d.itemName = goals[index].settings.displayName + " points";
		d.count = GetCount(goals[index].remaining);
		d.index = index;
		
		return d;
	}
	
	public override void Select(LevelManager m, BonusItemData d, Vector3 pos)
	{
		ZombieGoal[] goals = m.zombieGoals;
		
		if(selectionType == BonusPointSelectionType.ALL)
		{
			for(int i = 0;i < goals.Length;++i)
				m.hud.points.AddPoints(goals[i], d.count, pos);
		}
		else
			m.hud.points.AddPoints(goals[d.index], d.count, pos);
	}
	
	protected int GetCount(int needed)
	{
		// A goal that needs nothing gets the fixed bonusCount.
		if(needed == 0)
			return bonusCount;
		
		if(countType == BonusPointCountType.AMOUNT)
			return countValue;
		
		// Otherwise countValue offsets the need, e.g. needed 5 and countValue -2 give 3;
		// countValue -5 gives 0, which then becomes 4.
		int c = needed + countValue;
		
		// always make sure at least one point is allocated so the level
		// can transition to victory mode
		if(c <= 0) 
			c = needed - 1;
		// When needed is 1, needed - 1 is 0, so the full 1 is returned.
		if(c <= 0)
			return needed;
		
		return c;
	}
}
