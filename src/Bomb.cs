/*
 * Plays the bomb attack: a cut-in that freezes the game, then the bomb moves to the screen centre
 * and explodes. The cut-in tweens ignore time scale, and Update counts cutinTime in unscaled
 * seconds to restore time 1. The bomb's own move and waits use scaled time, so they begin only
 * after the cut-in ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Bomb : MonoBehaviour {
	public GameObject bombExpObj;	//爆発オブジェ
	public GameObject bombEfObj;	//爆風エフェクト

	public GameObject cutinObj;		//前弾き
	public GameObject cutinEfObj;	//前弾きエフェクト
	public GameObject cutinSwObj;	//前弾きスワイプエフェクト
	private GameObject charaObj;	//カットインキャラ座標用
	private GameObject efObj;		//カットインエフェクト座標用
	private GameObject swObj;		//カットインスワイプオフェクト座標用

	public float moveTime;			//爆発までの時間計測
	public float cutinTime;			//爆発までのカットイン時間計測
	private bool cutinFlag;			//爆発までのカットイン時間計測フラグ
	void Start(){
		//バトルマネージャーと同じところで呼び出す
		transform.SetParent(Manager.mg.btlScnObj.transform ,false);
		StartCoroutine(BombMoveToFire());

	}
	void Update(){
		//カットインの際に挟む時間停止だけゲームスピードに関わらず機能させる
		if(Time.timeScale == 0 && cutinFlag){
			// Unscaled time is used because scaled time stands still while timeScale is 0.
			cutinTime -= 1f * Time.unscaledDeltaTime;
			if(cutinTime <= 0){
				Time.timeScale = 1f;
				cutinFlag = false;
			}
		}
	}

	IEnumerator BombMoveToFire(){
		//音声と時間差エフェクト
		SoundManager.smg.VoicePlay(Random.Range(9,11),1f);//きぇー＆ばくだーん
		SoundManager.smg.SEPlay(2,1f);//カットインの前にドっと来るように
		//オブジェ生成
		charaObj = Instantiate(cutinObj,
			cutinObj.transform.position,
			cutinObj.transform.rotation) as GameObject;
		efObj = Instantiate(cutinEfObj,
			cutinEfObj.transform.position,
			cutinEfObj.transform.rotation) as GameObject;
		swObj = Instantiate(cutinSwObj,
			cutinSwObj.transform.position,
			cutinSwObj.transform.rotation) as GameObject;

		//カットイン演出
		float tweenTime = cutinTime;
		iTween.ShakeScale(efObj,iTween.Hash("y",0.1f,"time",0.1f,"easetype",iTween.EaseType.linear,"looptype",iTween.LoopType.pingPong,"ignoretimescale",true));
		iTween.MoveTo(charaObj,iTween.Hash("x",-1f,"time",tweenTime,"easetype",iTween.EaseType.linear,"ignoretimescale",true));
		iTween.MoveTo(efObj,iTween.Hash("x",16.5f,"time",tweenTime,"easetype",iTween.EaseType.linear,"ignoretimescale",true));
		iTween.MoveTo(swObj,iTween.Hash("x",14f,"y",6.5f,"time",tweenTime,"easetype",iTween.EaseType.easeInBounce,"ignoretimescale",true));
		//演出終えたらパッと消せるように
		Destroy(charaObj,tweenTime*Time.unscaledDeltaTime);
		Destroy(efObj,tweenTime*Time.unscaledDeltaTime);
		Destroy(swObj,tweenTime*Time.unscaledDeltaTime);

		cutinFlag = true;
		// Freezes the battle; Update sets time back to 1 after cutinTime.
		Time.timeScale = 0;//カットイン再生中は動けないように


		Image img = GetComponent<Image>();
		//爆弾を中央へ移動
		iTween.MoveTo(gameObject,iTween.Hash("x",0 ,"y",0,"time",moveTime,"easetype",iTween.EaseType.linear));
		yield return new WaitForSeconds(moveTime);
		img.fillAmount = 0.85f;//少し中途半端に切れてた方が瓶に半分+ｼｭﾜﾜﾜﾝ感が出る
		//爆風エフェクト
		for(int i=0;i<5;i++){
			float ti = 1.6f;
			GameObject instEfObj = Instantiate(bombEfObj,
				new Vector2(transform.position.x +1.38f + i*0.2f,transform.position.y -2.22f),
				transform.rotation) as GameObject;
			iTween.MoveTo(instEfObj,iTween.Hash("x",-0.25f + i * 0.5f,"y",0.1f+Random.Range(0,0.5f),"time",ti,"easetype",iTween.EaseType.easeInBack));
			iTween.FadeTo(instEfObj,iTween.Hash("alpha",0.5f,"time",ti));
			Destroy(instEfObj,ti);
		}
		yield return new WaitForSeconds(0.3f);
		//ドカン
		SoundManager.smg.SEPlay(12,1f);
		Instantiate(bombExpObj,
			transform.position,
			transform.rotation);
		// The explosion spawns 0.3 seconds after the clouds; the bomb itself is removed 0.5
		// seconds later.
		Destroy(gameObject,0.5f);
	}
}
