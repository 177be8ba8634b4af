/*
 * Holds shop rows as named sheets in a ScriptableObject asset; ShopManager reads only sheets[0],
 * indexing its list by weapon id and searching it by ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class Entity_shoplist : ScriptableObject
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
			public string	Name;
			public string	Txt;
			public int		Price;
			public string	Img;
	}
}
