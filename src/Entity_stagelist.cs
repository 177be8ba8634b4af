/*
 * Holds stage rows as named sheets of serializable Param rows in a ScriptableObject asset; no code
 * here computes or checks values.
 */
using UnityEngine;
using System.Collections.Generic;

public class Entity_stagelist : ScriptableObject
{
	/// <summary>
	/// Starts as an empty list, so indexing a sheet before the asset is filled throws.
	/// </summary>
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
			public int		StageNum;
			public int		EnObjNum;
			public int		InstMaxNum;
			public float	InstTime;
			public int		EnLv;
			public int		LineNum;
			public float	EnPosX;
			public float	NextTime;
			public int		Money;
			public int		MoneySp;
	}
}
