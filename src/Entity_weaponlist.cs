using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Weapon table asset: one row per weapon ID and level.
/// </summary>
public class Entity_weaponlist : ScriptableObject
{
	public List<Sheet> sheets = new List<Sheet> ();

	[System.SerializableAttribute]
	public class Sheet
	{
			public string name = string.Empty;
			public List<Param> list = new List<Param> ();
	}

	[System.SerializableAttribute]
	public class Param
	{
			public int		ID;
			public int		Lv;
			public int		Atk;
			public int		BltMax;
			public float	ReTime;
			public float	KnockP;
			/// <summary>
			/// Per mille.
			/// </summary>
			public float	CrtRate;
			public float	Spd;
			public float	FireRate;
			public float	IceSpd;
			public float	IceTime;
			/// <summary>
			/// Price of the next level; 0 on the top level.
			/// </summary>
			public int		Price;
	}
}
