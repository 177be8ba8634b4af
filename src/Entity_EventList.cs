/*
 * Stores event rows in a ScriptableObject asset as named sheets, each a list of serializable Param
 * rows; the class only holds data and checks nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Entity_EventList : ScriptableObject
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
			public int		eventID;
			public int		stageID;
			public string	text;		
			public int		nextID;		
			public string	imgName;	
			public string	imgName2;	
			public int		charID;	
			public int		moveID;		
	}
}
