// Stand-in for the ad service (banner, medium rectangle and interstitial spots): it shows no ad and
// pays nothing. It keeps which spots would be showing and how many interstitials were asked for.
using System.Collections.Generic;
using UnityEngine;

public class AdManager : MonoBehaviour {
	public static AdManager adMg;

	public string imobaBannerId;	//バナー枠
	public string mediumId;			//レクタングル枠

	public List<string> showing = new List<string> ();
	public int interstitialNum;

	void Awake () {
		adMg = this;
	}

	public void AdSetVisibility (bool visible, string spotId) {
		showing.Remove (spotId);
		if (visible) {
			showing.Add (spotId);
		}
	}

	public void InterStitialShow () {
		interstitialNum++;
	}
}
