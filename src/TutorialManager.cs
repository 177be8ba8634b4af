/*
 * Drives tutorial hint buttons: TapBtnInit shows the parent and every tapBtn entry with a looping
 * pulse, TutoBtnTap shows the hint for the tapped number and hides that button, and TutoStop hides
 * the parent. Awake exposes this instance through the static tuMg.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour {


	//チュートリアル遷移　インスタンス
	public static TutorialManager tuMg;

	//外部参照
	public GameObject tapBtnParentObj;	//タップボタン全体の親
	/// <summary>
	/// Indexed by the number passed to TutoBtnTap, so element num must be the button for hint num;
	/// messages exist for 0 to 4.
	/// </summary>
	public GameObject[] tapBtn;			//タップボタン配列

	void Awake () {
		tuMg = this;
	}

	//タップ可能ボタン初期化
	public void TapBtnInit(){

		//親を表示
		tapBtnParentObj.SetActive(true);

		//配列分表示する
		for(int i=0; i < tapBtn.Length ; i++){

			//子を表示
			tapBtn[i].SetActive(true);

			//拡縮ループ開始
			iTween.ScaleTo(tapBtn[i], iTween.Hash(
			"x", 1.25f,
			"y", 1.25f,
			"time", 0.75f,
			"looptype", iTween.LoopType.pingPong
			)); 
		}
	}





	//チュートリアル遷移　停止
	public void TutoStop(){
		
		//親を非表示
		tapBtnParentObj.SetActive(false);

	}



	//押したボタンに応じて遷移
	//指定番号一致送りモード
	public void TutoBtnTap(int num){


		//ポーズ時は処理しない
		if(Time.timeScale == 0.0f){
			// Taps while time is paused are ignored and the button stays visible.
			return;
		}


		//チュートリアル戦番号で分岐
		switch(num){
				
		//ボマー投下するボタンを押したら
		case 0:
			
			//メッセージ表示
			BattleManager.btlMg.BtlMesWindowOpen("霊華道士の心得<color=yellow>★</color>その1\n画面タップもしくは押しっぱなしでキョンシーを撃つべし！\n全滅させれば勝ちだよ♪");
			break;

		//スペシャル武器を発射するボタンを押したら
		case 1:

			BattleManager.btlMg.BtlMesWindowOpen("霊華道士の心得<color=yellow>★</color>その2\n画面右下をタップで七星剣を使うよ！全ての敵を吹っ飛ばす！\n最大5回まで撃てるよ♪\n<color=yellow>※今だけは無限に使用可能！</color>");
			break;

		//武器を切り替えるボタンを押したら
		case 2:
			
			//メッセージ表示
			BattleManager.btlMg.BtlMesWindowOpen("霊華道士の心得<color=yellow>★</color>その3\n画面下の武器アイコンで使う武器を切り替えだよ！\nステージを進めると解禁されていくんだってさ！");
			break;
			
		//基地体力を教える
		case 3:

			//基地体力を教える
			BattleManager.btlMg.BtlMesWindowOpen("霊華道士の心得<color=yellow>★</color>その4\nキョンシーがここまで来るとダメージを受けちゃう！\n画面上の耐久ゲージが無くなると負けだからね！");

			break;
			
		//ヨンジーについて教える
		case 4:
		
			//ヨンヨンについて教える
			BattleManager.btlMg.BtlMesWindowOpen("霊華道士の心得<color=yellow>★</color>その5\nお供のヨンヨンが体力が無くなるまで守ってくれるよ！\n普段は召喚札を消費するけど、今は無限サービスだってさ♪");

			break;


		default:
			// Numbers without a message return before the hide step, so no button is hidden for
			// them.
			return;
	}
		
		//ボタンを表示消去
		tapBtn[num].SetActive(false);
		
		
	}



}
