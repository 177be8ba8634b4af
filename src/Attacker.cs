/*
 * Drives the attacker sprite: a looping idle scale tween, timed sprite swaps, and a one-time pinch
 * cut-in that spawns a character and an effect, then freezes the game with Time.timeScale. While
 * frozen, Update counts pinchinTime down in unscaled time and restores the time scale when it runs
 * out. pinchinEndFlag stops that countdown from running twice.
 */
using UnityEngine;
using System.Collections;

public class Attacker : MonoBehaviour {
	/// <summary>
	/// Static handle set in Awake; other classes reach this instance through it.
	/// </summary>
	public static Attacker atkMg;

	public float idleTime;
	public float scaleRate;
	public float pinchinTime;
	float pinchinTimeDef;
	public Sprite[] atkerSp;
	public GameObject pinchinObj;
	public GameObject pinchinEfObj;
	GameObject charaObj;
	GameObject efObj;
	SpriteRenderer spr;

	public bool pinchinFlag;
	public bool pinchinEndFlag;

	void Awake () {
		atkMg = this;

		spr = GetComponent<SpriteRenderer> ();

		float baseScale = transform.localScale.y;
		iTween.ScaleTo (
			gameObject,
			iTween.Hash (
				"y", baseScale * scaleRate,
				"time", idleTime,
				"looptype", iTween.LoopType.pingPong
			)
		);
	
		// Keeps the inspector value so Update can reset the countdown after using it.
		pinchinTimeDef = pinchinTime;
	}

	void Update () {
		if ( Time.timeScale == 0 && pinchinFlag && ! pinchinEndFlag ) {
			// Unscaled delta is needed because scaled delta is zero while timeScale is 0.
			pinchinTime -= ( 1f * Time.unscaledDeltaTime );
			if ( pinchinTime <= 0 ) {
				pinchinTime = pinchinTimeDef;
				pinchinEndFlag = true;
				Time.timeScale = 1f;
				SoundManager.smg.SEPlay ( 13, 1f );
			}
		}
	}

	public void AtkerImgChangeStart ( float time ) {
		StartCoroutine ( AtkerImgChange ( time ) );
	}

	IEnumerator AtkerImgChange ( float time ) {
		AtkerImgChangeAct ( 1 );
	
		yield return new WaitForSeconds (time);
	
		if ( BattleManager.btlMg.gamePlayFlag ) {
			AtkerImgChangeAct ( 0 );
		}
	}

	public void AtkerImgChangeAct ( int num ) {
		// Index 0 is the normal sprite, 1 the timed change and 2 the pinch pose, so atkerSp needs
		// at least three entries.
		spr.sprite = atkerSp [ num ];
	}

	public void PinchInStart () {
		// pinchinFlag is never cleared here, so the cut-in can play only once.
		if ( ! pinchinFlag ) {
			StartCoroutine( PinchCutInAct() );
		}
	}

	IEnumerator PinchCutInAct () {
		SoundManager.smg.VoicePlay( Random.Range ( 4, 6 ), 1f );

		AtkerImgChangeAct ( 2 );

		charaObj = Instantiate ( pinchinObj, pinchinObj.transform.position, pinchinObj.transform.rotation ) as GameObject;
		efObj = Instantiate ( pinchinEfObj, pinchinEfObj.transform.position, pinchinEfObj.transform.rotation ) as GameObject;

		float tweenTime = pinchinTime;
		// The character reaches x 0 in half the cut-in time; with pinchinTime 2 that is 1 second.
		float tweenTimeHan = tweenTime * 0.5f;

		iTween.ShakeScale (
			efObj,
			iTween.Hash (
				"y", 0.1f,
				"time", 0.1f,
				"easetype", iTween.EaseType.linear,
				"looptype", iTween.LoopType.pingPong,
				"ignoretimescale", true
			)
		);

		iTween.MoveTo(
			charaObj,
			iTween.Hash(
				"x", 0,
				"time", tweenTimeHan,
				"easetype", iTween.EaseType.easeOutBack,
				"ignoretimescale", true
			)
		);

		iTween.MoveTo(
			efObj,
			iTween.Hash(
				"x", 16.5f,
				"time", tweenTime,
				"easetype", iTween.EaseType.linear,
				"ignoretimescale", true
			)
		);

		Destroy ( charaObj, tweenTime * Time.unscaledDeltaTime );
		Destroy ( efObj, tweenTime * Time.unscaledDeltaTime );

		pinchinFlag = true;
		// Only tweens with ignoretimescale keep moving after this freeze.
		Time.timeScale = 0f;

		yield return new WaitForSeconds(0f);
	}
}
