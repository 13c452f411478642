/*
 * Tracks a capped energy count that refills by one unit every rechargeRate seconds of UTC time,
 * persisted in the file given to the constructor under the name plus the two key suffixes. Update
 * catches up on all refills that fell due since nextRecharge, Use spends a unit, and Save writes
 * both values back. Nothing is persisted until Save is called.
 */
using UnityEngine;
using System;

public class EnergySystem : CurrencyItem
{
	public const string energyKey = "_energy";
	public const string rechargeKey = "_recharge";
	
	protected ObfuscatedFile _file;
	protected string _name;

	public int energy { get; protected set; }
	public int maxEnergy { get; protected set; }
	public int rechargeRate { get; protected set; } // Refill one every this many seconds

	public DateTime nextRecharge { get; protected set; }
	public TimeSpan rechargeTimer
	{
        get
        {
			// Negative once the refill time has passed and Update has not yet caught up.
			return nextRecharge - DateTime.UtcNow;
        }
	}

	public bool energyFull
	{
        get
        {
			return energy >= maxEnergy;
        }
	}

	public bool energyEmpty
	{
		get
		{
			return energy <= 0;
		}
	}

	/// <summary>
	/// startEmpty only changes the fallback values passed to the file reader: no energy, and the
	/// first refill rechargeRate seconds from now.
	/// </summary>
	public EnergySystem(ObfuscatedFile file, string n, int max, int recharge, Currency c, int r, string dN, bool startEmpty = false) : base (c, r, dN)
	{
		_file = file;
		_name = n;
		maxEnergy = max;
		rechargeRate = recharge;

		energy = _file.GetInt(_name + energyKey, startEmpty ? 0 : maxEnergy);
		nextRecharge = _file.GetDateTime(_name + rechargeKey, startEmpty ? DateTime.UtcNow.AddSeconds(rechargeRate) : DateTime.UtcNow);
	}

	public override bool Purchase()
	{
		if(!base.Purchase())
		{
			return false;
		}

		// A successful currency purchase refills to the cap.
		energy = maxEnergy;

		return true;
	}
	
	public void Save()
	{
		_file.SetInt(_name + energyKey, energy);
		_file.SetDateTime(_name + rechargeKey, nextRecharge);
	}
	
	public void Update()
	{
		// Energy is full already, no need to update
        if(energy >= maxEnergy)
        {
			return;
        }

		// Adds one unit per elapsed period. With rechargeRate 60 and nextRecharge 150 s ago it
		// adds 3 and leaves nextRecharge 30 s ahead. Stops at the cap, leaving nextRecharge
		// unadvanced.
		while(DateTime.UtcNow > nextRecharge)
		{
			energy++;
			nextRecharge = nextRecharge.AddSeconds(rechargeRate);

			if(energy >= maxEnergy)
			{
				break;
			}
		}
	}
	
	public bool Use()
	{
		if(energy <= 0)
		{
			return false;
		}

		// When full, the stored refill time is stale, so the countdown restarts from now on the
		// first unit spent.
		if(energy == maxEnergy)
		{
			nextRecharge = DateTime.UtcNow.AddSeconds(rechargeRate);
		}

		energy--;

		return true;
	}
	
	public bool Give()
	{
		if(energy >= maxEnergy)
		{
			return false;
		}

		// Gives one unit without touching the refill timer.
		energy++;

		return true;
	}

	public void Cheat()
	{
		energy = maxEnergy;
	}
}
