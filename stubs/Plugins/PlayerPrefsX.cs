// Stand-in for the PlayerPrefsX plug-in (arrays in PlayerPrefs), written from the game's calls:
// an int array is kept as one comma-separated PlayerPrefs string.
using System.Linq;
using UnityEngine;

public class PlayerPrefsX {

	public static bool SetIntArray (string key, int[] intArray) {
		PlayerPrefs.SetString (key, string.Join (",", intArray));
		return true;
	}

	//保存がなければdefaultValueをdefaultSize個
	public static int[] GetIntArray (string key, int defaultValue, int defaultSize) {
		string s = PlayerPrefs.GetString (key, null);
		if (s == null) {
			return Enumerable.Repeat (defaultValue, defaultSize).ToArray ();
		}
		return s.Length == 0 ? new int[0] : s.Split (',').Select (int.Parse).ToArray ();
	}
}
