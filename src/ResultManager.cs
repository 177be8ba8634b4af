using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Result screen controller reached through the static rsltMg; the last instance to run Awake wins.
/// </summary>
public class ResultManager : MonoBehaviour {

	
	//ResultManager　インスタンス
	public static ResultManager rsltMg;

	//内部変数
	private int rstAddMoney;			//お金集計時の加算用
	
	//外部参照
	public GameObject rsltPlateObj;		  //結果画面　プレートオブジェクト
	public GameObject backBtnObj;  //結果画面　戻るボタン
	public GameObject retryBtnObj; //結果画面　リトライボタン
	public GameObject nextBtnObj;  //結果画面　次のステージボタン
	public GameObject shopBtnObj;  //結果画面　ショップボタン
	public GameObject winTxtObj;  //勝利テキストオブジェクト(タイトル有り)
	public GameObject loseTxtObj; //敗北テキストオブジェクト(タイトル有り)	
	public Text rstMoneyText ;	//獲得金額テキスト
	public Text rstMoneySpText;//獲得金額ボーナステキスト
	public Text rstStageText;	//獲得ステほテキスト
	public Text rstWaveText;	//獲得ウェブテキスト
	public Text rstMoneyTitleText;//お金テキスト　タイトルテキスト
	private bool countFlag;//カウントフラグ

	void Awake () {
		rsltMg = this;
	}

	//結果処理　スタート
	public void ResultStart(){

		//ゲームオーバー時以外はリターン
		if(BattleManager.btlMg.gamePlayFlag == false){
			// gamePlayFlag doubles as a once-only guard: it is cleared below, so a second
			// ResultStart call in the same battle returns here.
			return;
		}

		//ゲームオーバーフラグをオフに変更
		BattleManager.btlMg.gamePlayFlag = false;

		//戦闘時　UIパネルを非表示へ
		BattleManager.btlMg.btlUiObj.SetActive(false);
		
		//敵出撃ループを終了しておく
		if(BattleManager.btlMg.enInstLoopFlag == true){
			// Stopped before the results play so no new enemies spawn behind the result plate.
			StopCoroutine(BattleManager.btlMg.enemyLoopC);
			BattleManager.btlMg.enInstLoopFlag = false;
		}

		//コルーチン再生
		StartCoroutine(ResultReady());

	}


	//リザルト　準備画面
	IEnumerator ResultReady(){


		//演出アニメ時間
		float tweenTime = 1.0f; 

		//半分の時間
		float ti = tweenTime * 0.5f; 

		//勝利時
		if(BattleManager.btlMg.winFlag){

			//対応するお金だけ増やしておく
			Manager.mg.MoneyPlus(BattleManager.btlMg.addMoney);

			//データを超えたらクリアフラグ上昇
			if(Manager.mg.totalStageClearNum[BattleManager.btlMg.difficulty-1] < BattleManager.btlMg.stageNum){


				//クリアしたので記録
				Manager.mg.totalStageClearNum[BattleManager.btlMg.difficulty-1] = BattleManager.btlMg.stageNum;
				// Clear progress only ever rises, so replaying an older stage keeps the higher
				// record and shows the normal reward title.
				rstMoneyTitleText.text = "初回クリア報酬";


			}else{

				rstMoneyTitleText.text = "クリア報酬";

			}


			//勝ちアニメ(画像切り替え)
			Attacker.atkMg.AtkerImgChangeAct(4);


			//勝利テキスト　旗振りアニメ
			iTween.ScaleTo(winTxtObj, iTween.Hash("Y", 1.0f, "time", ti, "easetype", iTween.EaseType.linear));
		


			//演出待ち
			yield return new WaitForSeconds(tweenTime);


			//勝利ボイス
			SoundManager.smg.VoicePlay( Random.Range(7,9) ,1.0f);

			//勝利テキスト　旗振りアニメ　削除
				iTween.ScaleTo(winTxtObj, iTween.Hash("Y", 0, "time", ti, "easetype", iTween.EaseType.linear));

				//普通に待つ
				yield return new WaitForSeconds(ti);


		//敗北時
		}else{

			//追撃勝利時　敗北（お金ゲット)
			if(BattleManager.btlMg.gameMode == (int)SearchDatabase.mode.EndlessMode && BattleManager.btlMg.suvWinFlag){
				
				//対応するお金だけ増やしておく
				Manager.mg.MoneyPlus(BattleManager.btlMg.addMoney);
			}


			//ジングル再生
			SoundManager.smg.SEPlay(13,1.0f);

			//負けアニメ(画像切り替え)
			Attacker.atkMg.AtkerImgChangeAct(3);


			//敗北テキスト　羽扇ぎアニメ
			iTween.ScaleTo(loseTxtObj, iTween.Hash("Y", 1.0f, "time", ti, "easetype", iTween.EaseType.linear));

			//演出待ち
			yield return new WaitForSeconds(tweenTime);

			//敗北ボイス
			SoundManager.smg.VoicePlay( Random.Range(5,7) ,1.0f);

			//敗北テキスト　羽扇ぎアニメ　削除
			iTween.ScaleTo(loseTxtObj, iTween.Hash("Y", 0, "time", ti, "easetype", iTween.EaseType.linear));

			//普通に待つ
			yield return new WaitForSeconds(ti);


		}


		//0.5秒後に次へ進む
		yield return new WaitForSeconds(0.5f);



		//結果処理　初期化

		//全オブジェクト削除
		Manager.mg.AllObjDestroy();


		//結果プレート　表示
		rsltPlateObj.SetActive(true);

		//全ボタン　非表示
		backBtnObj.SetActive(false);
		// Buttons stay hidden until the money count-up finishes, so no scene change can start
		// while the coroutines are still writing the texts.
		retryBtnObj.SetActive(false);
		nextBtnObj.SetActive(false);
		shopBtnObj.SetActive(false);
		
	
		//獲得ステージ用テキスト表示
		
		//追撃勝利
		if(BattleManager.btlMg.gameMode == (int)SearchDatabase.mode.EndlessMode){
			rstWaveText.gameObject.SetActive(true);
			// Mode 1 shows cleared waves; other modes blank the text so a value from an earlier
			// result is not left on the plate.
			rstStageText.text = BattleManager.btlMg.clearWaveNum.ToString();
		}

		//それ以外のモード
		else{
			rstWaveText.gameObject.SetActive(false);
			rstStageText.text = string.Empty;
		}


		//お金 増減処理		
			rstAddMoney = 0;
			// Both texts start at zero; PointCountReady resets rstAddMoney for each count.
			rstMoneyText.text = "0";
			rstMoneySpText.text = "0";



			//勝利時　&　メインモード
			if(BattleManager.btlMg.winFlag && BattleManager.btlMg.gameMode == (int)SearchDatabase.mode.StageMode){

				//ボーナスお金
				PointCountReady(BattleManager.btlMg.addClearMoney, rstMoneySpText);

				// Polls the flag PointCount clears; the bonus must finish before the drop count
				// starts, because both use rstAddMoney.
				while(countFlag){
					yield return new WaitForSeconds(0.1f);
				}


				//ドロップお金
				PointCountReady(BattleManager.btlMg.addDropMoney, rstMoneyText);

				// Waits for the drop count so the buttons appear only after the final figure is
				// shown.
				while(countFlag){
					yield return new WaitForSeconds(0.1f);
				}


			}


			//追撃勝利
			if(BattleManager.btlMg.suvWinFlag && BattleManager.btlMg.gameMode == (int)SearchDatabase.mode.EndlessMode){


				//ドロップお金
				PointCountReady(BattleManager.btlMg.addDropMoney, rstMoneyText);

				while(countFlag){
					yield return new WaitForSeconds(0.1f);
				}

			}

		

			//戻る・リトライ　ボタン表示
			backBtnObj.SetActive(true);
			retryBtnObj.SetActive(true);


			//ショップ表示
			if(BattleManager.btlMg.stageNum != 40){
				// Stage 40 gets no shop button; BackBtn sends a win on it to scene 50 instead.
				shopBtnObj.SetActive(true);
			}


			//次のステージボタン表示
			if(BattleManager.btlMg.gameMode == (int)SearchDatabase.mode.StageMode){
				nextBtnObj.SetActive(true);
			}


			//勝利ステージナンバーが最大数か、　次のステージがクリアされていない場合はボタン非表示
			if( BattleManager.btlMg.stageNum >= Manager.mg.totalStageNum || (BattleManager.btlMg.stageNum > Manager.mg.totalStageClearNum[BattleManager.btlMg.difficulty-1]&& !BattleManager.btlMg.winFlag )){
				// Hidden on the last stage, or on a loss at a stage beyond the recorded clear, so
				// a player cannot skip ahead past an uncleared stage.
				nextBtnObj.SetActive(false);
			}




			//データセーブ
			Manager.mg.DataSave();



		}








	//次のステージに行く
	public void NextStageBtn(){

	
		//勝利ステージナンバーが最大数以下の場合は、次のステージに進める
		if(BattleManager.btlMg.stageNum < Manager.mg.totalStageNum){
	
			//結果プレート　非表示
			rsltPlateObj.SetActive(false);

			//進行度を加算
			BattleManager.btlMg.stageNum++;

			//戦闘画面へ遷移
			Manager.mg.LoadStart(20);

		}

	}


	//バックボタンを押す
	public void BackBtn(){
		
		//結果プレート　非表示
		rsltPlateObj.SetActive(false);

		//EXの場合は、ED画面へ
		if(BattleManager.btlMg.stageNum == 40 && BattleManager.btlMg.winFlag==true){

			//ED画面へ
			Manager.mg.LoadStart(50);

		}else{

			//戻る場合　ステータス画面に戻る
			Manager.mg.LoadStart(10);

		}
		
	}


	//リトライボタンを押す
	public void RetryBtn(){
	
		//結果プレート　非表示
		rsltPlateObj.SetActive(false);
		
		//戦闘画面へ遷移
		Manager.mg.LoadStart(20);
		
		
	}


	//ショップボタンを押す
	public void ToShopBtn(){
	
		//結果プレート　非表示
		rsltPlateObj.SetActive(false);
		
		//ショップ画面へ遷移
		Manager.mg.LoadStart(30);
		
		
	}



	//数字カウント　準備
	public void PointCountReady(int num,Text targetTxt){

		//カウントフラグを立てる
		countFlag = true;
		// rstAddMoney is shared by the bonus and drop counts: each count starts from zero.
		rstAddMoney = 0;

		//コルーチン開始
		StartCoroutine( PointCount (num, targetTxt) );

	}



	//数字カウント
	IEnumerator PointCount(int num ,Text targetTxt){

		// Steps by about 1/19 of the total, so the count takes about 20 ticks at 0.05 s. Example:
		// 1900 counts up in steps of 100.
		int numAdd = num / 19; //加算数	
		// Totals under 19 would give a step of 0 and never end, so the step is at least 1.
		if(numAdd < 1){
			numAdd = 1;
		}
			
		//加算分に達していなければ繰り返す
		while(rstAddMoney != num){
			
			//加算する
			rstAddMoney += numAdd;
			targetTxt.text = rstAddMoney.ToString();
			
			//加算分に達していれば、打ち止めにして終了
			if(rstAddMoney >= num){
				// Clamps the overshoot from the last step. Example: 1000 by 52 reaches 1040 and is
				// set back to 1000.
				rstAddMoney = num;
				targetTxt.text = rstAddMoney.ToString();
				break;

			}else{

				//0.05秒ごちに表示
				yield return new WaitForSeconds(0.05f);
			}

		}

		//カウントフラグを下す
		countFlag = false;
	}



}
