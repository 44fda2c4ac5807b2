/*
 * Plain data classes that SimpleSQL maps to tables, keyed by their [PrimaryKey] properties;
 * Weapon's columns match those selected in SimpleTable's join, including the aliased type
 * description.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleSQL;

public class Location{
	[PrimaryKey]
	public int LocationID { set; get; }
	public string LocationName { get; set; }
	public List<Location> AdjacentLocations { get; set; }
	
	public Location()
	{
		// Starts as an empty list so neighbours can be added without a null check.
		AdjacentLocations = new List<Location>();
	}
}

public class Weapon{
	[PrimaryKey]
	public int WeaponID { set; get; }
	public string WeaponName { get; set; }
	public float Damage { get; set; }
	public float Cost { get; set; }
	public float Weight { get; set; }
	public int WeaponTypeID { get; set; }
	public string WeaponTypeDescription { get; set; }
}

public class PlayerStats{
	[AutoIncrement()][PrimaryKey]
	public int PlayerID { get; set; }
	public string PlayerName { get; set; }
	public int TotalKills { get; set; }
	public int Points { get; set; }
}
