/*
 * Drives a horizontal bar by scaling one object's X against the width it had on Awake. GaugeUpAct
 * jumps the bar to a fraction at once, while GaugeActStart animates it down toward that fraction
 * in a coroutine. GaugeReset restores full width.
 */
using UnityEngine;
using System.Collections;

public class Gauge : MonoBehaviour {

	public GameObject gaugeObj;

	private bool actFlag;
	public float scMax;
	private float rate;
	private float gaugeSc;

	private void Awake (){

		// The starting X scale is taken as 100%, so the bar must be at full width in the scene.
		scMax = gaugeObj.transform.localScale.x;

	}


	public void GaugeUpAct ( float num, float numMax ){

		// For example, scMax 2, num 50 and numMax 100 give rate 0.5 and width 1.
		rate = num / numMax;
		gaugeSc = scMax * rate;
		gaugeObj.transform.localScale = new Vector2 (gaugeSc, gaugeObj.transform.localScale.y);

	}

	public void GaugeActStart( float num, float numMax ) {
		rate = num / numMax;
		gaugeSc = scMax * rate;
		// If a shrink is already running, only the target changes, and the running loop follows
		// it.
		if ( actFlag ) {
			return;
		}
		actFlag = true;
		StartCoroutine (GaugeAct ());
	}

	private IEnumerator GaugeAct () {
		float aTime = 0;
		// The bar only shrinks. If the target is wider than the bar, the loop is skipped and the
		// flag clears at once.
		while ( gaugeObj.transform.localScale.x >  gaugeSc ) {
			// Shrinks by 3 scale units per second, and clamps at the target so it never
			// undershoots.
			aTime = 3f * Time.deltaTime;
			gaugeObj.transform.localScale = new Vector2 (gaugeObj.transform.localScale.x - aTime, gaugeObj.transform.localScale.y);
			if ( gaugeObj.transform.localScale.x < gaugeSc ){
				gaugeObj.transform.localScale = new Vector2 (gaugeSc, gaugeObj.transform.localScale.y);
			}
			yield return new WaitForSeconds (0);
		}
		actFlag = false;
	}

	public void GaugeReset (){
		// If Awake has not yet recorded a width, the current scale becomes the maximum.
		if ( scMax == 0 ) {
			scMax = gaugeObj.transform.localScale.x;
		}
		gaugeObj.transform.localScale = new Vector2 (scMax, gaugeObj.transform.localScale.y);
	}
}
