/*
 * Runs one battle, from the start countdown to the result screen. BattleStart first calls
 * BattleInit, which clears the last battle and reloads reward, weapon and enemy-row data from
 * Manager.mg's stage and weapon sheets. It then starts BattleReady, which plays the START text,
 * handles the barricade or tutorial, sets gamePlayFlag and launches EnemyInstLoop. That loop
 * spawns one enemy base per stage-list row and waits each row's NextTime. Player input reaches
 * WeaponSelect, BulletShoot and BombShoot, and BaseDamage ends the battle at zero HP. Every
 * coroutine here stops once gamePlayFlag is false, and the pause, item and message windows freeze
 * play by setting Time.timeScale to 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// The per-weapon arrays below are indexed by weapon id from 0 up to weaponLv.Length-1, so each
/// must be at least that long in the inspector.
/// </summary>
public class BattleManager:MonoBehaviour{
	/// <summary>
	/// Set in Awake; StartYonInst and other classes reach this instance through it.
	/// </summary>
	public static BattleManager btlMg;			//インスタンス

	public int gameMode;							//モード
	public int difficulty;						//難易度
	public int stageNum;							//ステージ
	public int waveNum;							//ウェーブ

	public int clearWaveNum;						//クリアウェーブ
	/// <summary>
	/// Indexed by difficulty-1; holds the best endless wave count, raised in EnemyInstLoop.
	/// </summary>
	public int[] clearWaveMaxNum;				//クリアウェーブふぁいなる

	public int playerBaseUpMax;					//基地強化回数上限
	public int playerBaseHpMax;					//基地HP上限
	public int playerBaseHp;						//基地HP

	public int huntEnNum;						//敵の討伐数
	public int huntClearNum;						//クリア時の討伐数

	public int addMoney;							//報酬
	public int addDropMoney;						//敵ごとに加算
	public int addClearMoney;					//クリア報酬

	public int bombBtlMax;						//持ち込める爆弾最大数
	public int bombBtlNum;						//使用した爆弾数

	//攻撃系////////////////////////////////////////////////
	public int wpIdNow;							//現在装備している武器
	public int[] weaponLv;						//武器レベル
	/// <summary>
	/// Copied into each fired bullet's bltType.
	/// </summary>
	public int[] weaponType;						//武器タイプ 隙間を考えてIdを分けてある
	/// <summary>
	/// Bullets fired per shot; values above 1 spread them over 40 degrees in BulletShoot.
	/// </summary>
	public int[] weaponBltNum;					//弾数
	public int[] bltAtkNum;						//弾攻撃
	public int[] bltMaxNum;						//総弾数
	/// <summary>
	/// Rounds left per weapon; refilled to bltMaxNum by BattleInit and at the end of ReloadCount.
	/// </summary>
	public int[] bltZandan;						//弾数
	public float[] reloadTime;					//リロード時間
	/// <summary>
	/// Counts down from reloadTime to 0 in ReloadCount; MainReloadCount polls it to draw the main
	/// gauge.
	/// </summary>
	public float[] reloadCount;					//リロード計測
	public float[] knockPow;						//撃ちだされる力
	public float[] crtRate;						//会心発生率
	public int crtDmgRate;						//会心時のダメージ
	public float[] bltSpd;						//弾速
	public float[] fireRate;						//発射間隔
	/// <summary>
	/// Counts down from fireRate in FireRateCount and is forced to 0 when that stops.
	/// </summary>
	public float[] frCount;						//発射間隔計測用
	public float[] bltIceTime;					//凍結時間
	public float[] bltIceSpd;					//凍結時の速度

	public float[] lineY;						//アタッカーのY軸の位置一覧

	/// <summary>
	/// Remaining shake time. Each hit resets it to 1 and every step removes 0.3, so one hit gives
	/// four shakes (1, 0.7, 0.4, 0.1).
	/// </summary>
	public float baseShCount;					//基地へのダメージ演出

	public bool gamePlayFlag;					//ゲームプレイ中のふらぐ
	public bool winFlag;							//クリアふらぐ
	/// <summary>
	/// Set by EnemyInstLoop in endless mode once the current row's StageNum differs from stageNum.
	/// </summary>
	public bool suvWinFlag;						//ステージ終了後クリアふらぐ
	/// <summary>
	/// True while BaseShakeAct runs, so further hits only refill baseShCount instead of starting a
	/// second shake.
	/// </summary>
	public bool baseShFlag;						//振動ふらぐ

	/// <summary>
	/// While true, BombShoot refuses another bomb and BaseDamage ignores hits.
	/// </summary>
	public bool bombFlag;						//爆撃開始ふらぐ
	/// <summary>
	/// With barricade items in stock, this makes BattleReady open the item check window.
	/// </summary>
	public bool blkOnFlag;						//バリケード開始ふらぐ
	public bool tutoOnFlag;						//チュートリアル
	public bool enInstLoopFlag;					//敵インスタンシエイトループのふらぐ

	public GameObject[] bulletObj;				//弾
	public GameObject baseObj;					//本陣
	public GameObject baseDustObj;				//本陣ダストエフェクト
	public GameObject bombObj;					//ボム
	public GameObject enBaseObj;					//敵ベース

	public GameObject crtEfObj;					//会心時のエフェクト

	public GameObject hpGaugeObj;				//基地のＨＰゲージ
	public GameObject[] reGeObj;					//リロードゲージ五種
	public GameObject reMainObj;					//現在のゲージ
	public GameObject reMainGaugeObj;			//現在のゲージ更新用

	public GameObject btlUiObj;					//バトルUI
	public GameObject pausePlObj;				//一時停止プレートオブジェクト
	public GameObject wpThumObj;					//武器サムネイル

	public GameObject startTxtObj;				//START!テキスト

	public Text enNumText;						//敵の数表示テキスト
	public Text addMoneyText;					//獲得報酬表示テキスト
	public Text bltNumText;						//残弾表示テキスト
	public Text bombNumText;						//爆撃回数表示テキスト
	public Text stageNumText;					//ステージ数とかウェーブ数テキスト
	public Text btlMesText;						//手持ちアイテム確認等メッセージテキスト

	public GameObject dmgParentObj;				//ダメージテキストを入れておく親

	//ブロック関連//////////////////////////////////////////
	public GameObject blockItemObj;				//防壁装備要オブジェクト
	/// <summary>
	/// Barricade spawned by StartYonInst; BattleInit destroys it.
	/// </summary>
	public GameObject instBlkObj;				//場に出ているブロック
	public GameObject blkParentObj;				//防壁装備要オブジェクトを入れておく親要素

	public GameObject lockWpObj;					//武器ロック
	public GameObject[] lockWpIconObj;			//武器ロックアイコン

	public GameObject itemChkWinObj;				//アイテム手持ち確認ウインドウ
	public GameObject smokeObj;					//お手軽煙エフェクト

	public GameObject bgImgObj;					//背景画像
	public GameObject btlMesWinObj;				//バトルメッセージウィンドウ

	private int wpDataNum;						//リストから参照してくる用
	private Gauge gge;							//基地ゲージ
	private Gauge[] gge_w;						//武器ゲージ
	private Image wpThumImg;						//武器サムネ
	private Image reMainImg;						//武器ゲージメイン
	private SpriteRenderer bgSp;					//背景差し替え用
	/// <summary>
	/// Handle of the running EnemyInstLoop.
	/// </summary>
	public Coroutine enemyLoopC;					//敵インスタンシエイトループコルーチン用

	/// <summary>
	/// Row being spawned; EnemyInstLoop moves it forward after each wait.
	/// </summary>
	public Entity_stagelist.Param stageListNow;	//スプレッドシート取得したステージリストのパラをそのまま参照する用
	/// <summary>
	/// Awake writes into this array instead of creating it, so it must already hold one slot per
	/// weapon.
	/// </summary>
	public Vector2[] reGePos;					//武器ゲージの位置ログ用
	/// <summary>
	/// Index into the stage sheet of the row in stageListNow.
	/// </summary>
	public int stageDataNum;						//敵一覧のデータ番号

	void Awake ()
	{
		// Home positions are captured before the gauges are hidden, because GaugePosReset and
		// GaugePosMove work from them.
		btlMg = this;//インスタンシエイト
		//ゲージ初期化
		gge = hpGaugeObj.GetComponent<Gauge>();
		gge_w = new Gauge[weaponLv.Length];
		for(int i=0;i<gge_w.Length;i++){
			gge_w[i] = reGeObj[i].GetComponent<Gauge>();

			reGePos[i] =reGeObj[i].transform.position;
			reGeObj[i].SetActive(false);
		}
	}

	public void BattleInit(){
		//初期状態
		gamePlayFlag = false;
		winFlag = false;
		suvWinFlag = false;

		Attacker.atkMg.pinchinFlag = false;//ピンチイン
		Attacker.atkMg.pinchinEndFlag = false;//ピンチインエンド

		ResultManager.rsltMg.rsltPlateObj.SetActive(false);//リザルトオブジェ

		// Clears objects left from the previous battle before counters are reset.
		Manager.mg.AllObjDestroy();//関連オブジェクト全消し
		huntEnNum = 0;//特定の敵オブジェを倒した数
		huntClearNum = 0;//クリア時の特定の敵オブジェを倒した数
		addMoney = 0;//獲得報酬額
		addClearMoney = 0;//クリア時に獲得できる報酬額
		addDropMoney = 0;//倒した敵ごとのマネー上昇分
		bombBtlNum = 0;//使用した爆弾
		// The cap starts at 5 and is lowered to the owned stock. With 3 bombs owned, the cap
		// becomes 3 and the text reads "3/3".
		bombBtlMax = 5;	//持ち込める爆弾上限

		//これから出す敵ウェーブ番号(とりあえずリストの番号の初期化)
		stageDataNum = 0;

		//編成した爆弾数がbattle内で使おうとしている数より下だったら補正
		if(Manager.mg.bombNum < bombBtlMax){
			bombBtlMax = Manager.mg.bombNum;
		}

		// In endless mode the sheet's StageNum column serves as the wave number, so stageNum 1
		// makes the search below start at wave 1.
		if(gameMode == (int)SearchDatabase.mode.EndlessMode){//エンドレス
			stageNum = 1;//ステージ番号初期化(ステージじゃないがややこしいから使い回す)
			nextWaveCt = 0f;//次のウェーブまでの時間初期化
			waveNum = 1;//ウェーブ番号初期化(同上)
			clearWaveNum = 0;//クリアウェーブ番号初期化
			enNumText.text = "Next:--";//とりあえず次がわからないようにしておく
		}

		//ステージ番号から参照して持ってくるように
		//ステージ番号からスプレッドシートに何番目のデータかがわかるように
		for(int i=0;i<Manager.mg.stageList.sheets[0].list.Count;i++){
			if(Manager.mg.stageList.sheets[0].list[i].StageNum == stageNum){
				stageDataNum = i;
				//リストに格納したパラをリアルタイム用として保持
				stageListNow = Manager.mg.stageList.sheets[0].list[stageDataNum];
				//クリア時報酬関連 未クリアのステージなら特別報酬を加算、クリア済みならそのステージ報酬
				if(gameMode == (int)SearchDatabase.mode.StageMode){

					addMoney = stageListNow.Money;
					// A stage beyond the clear count for this difficulty gets the first-clear
					// bonus MoneySp; difficulty is 1-based.
					if(stageNum > Manager.mg.totalStageClearNum[difficulty-1]){

						addMoney = stageListNow.Money + stageListNow.MoneySp;
					}

					//難易度補正を考慮
					float tempMoney = addMoney * ((difficulty - 1) * 0.5f);
					addMoney += (int)tempMoney;

					addClearMoney = addMoney;

				}

				//カウント
				for(int j=Manager.mg.stageList.sheets[0].list.Count-stageDataNum,k=0;k<j;k++){
					huntClearNum += Manager.mg.stageList.sheets[0].list[k+stageDataNum].InstMaxNum;
					if(j == k+1){
						break;
					}else if(Manager.mg.stageList.sheets[0].list[k+stageDataNum+1].StageNum != stageNum){
						break;
					}
				}
				// Only the first matching row starts the count.
				break;
			}
		}
		//武器内容確認して情報を持ってくる
		for(int i=0;i<weaponLv.Length;i++){
			for(int j=0;j<Manager.mg.weaponList.sheets[0].list.Count;j++){
				if(Manager.mg.weaponList.sheets[0].list[j].ID == i && Manager.mg.weaponList.sheets[0].list[j].Lv == weaponLv[i]){
					wpDataNum = j;//リストから参照してくるように
					Entity_weaponlist.Param wpList = Manager.mg.weaponList.sheets[0].list[wpDataNum];
					bltAtkNum[i] = wpList.Atk;
					bltMaxNum[i] = wpList.BltMax;
					reloadTime[i] = wpList.ReTime;
					knockPow[i] = wpList.KnockP;
					crtRate[i] = wpList.CrtRate;
					bltSpd[i] = wpList.Spd;
					fireRate[i] = wpList.FireRate;
					bltIceSpd[i] = wpList.IceSpd;
					bltIceTime[i] = wpList.IceTime;
					break;
				}
			}
		}
		//弾数
		for(int i=0;i<bltMaxNum.Length;i++){
			bltZandan[i] = bltMaxNum[i];
		}
		ReloadCircle.relMg.BulletObjInit();//武器残弾連動オブジェを更新

		BltNumText();//弾数
		BombNumText();//爆弾数
		playerBaseHp = playerBaseHpMax;//ＨＰ
		if(instBlkObj != null){
			Destroy(instBlkObj);
		}

		//UI
		gge.GaugeReset();//ゲージはガシガシ横移動させてるだけ
		for(int i=0;i<gge_w.Length;i++){
			gge_w[i].GaugeReset();
			GaugePosReset(i);
			reGeObj[i].SetActive(false);//武器のゲージ
		}
		Attacker.atkMg.AtkerImgChangeAct(0);//ダメージモーション状態戻し

		StageCountText();//ステージテキスト

		//とりあえずランダムで流す
		SoundManager.smg.BGMStopToPlay(Random.Range(2,5));

		WeaponLockCheck();//武器ロック開閉
		// WeaponSelect does nothing while paused or when weapon 0 is already selected, and the
		// icon and gauge placement are skipped then.
		WeaponSelect(0);//初期武器決め打ち

		//背景読み込みと換装
		if(bgSp == null){
			bgSp = bgImgObj.GetComponent<SpriteRenderer>();
		}
		int nd = 0;
		// Endless mode always has stageNum 1 here, so it uses bg_0.
		if(stageNum >= 30){
			nd = 1;
		}
		bgSp.sprite = Resources.Load<Sprite>("Images/bg_" + nd);//ステージ30未満は0、以降は1

		//チュートリアル初期化
		tutoOnFlag = false;
		TutorialManager.tuMg.TutoStop();//ちゅーとりある受付くんを止めておく

	}

	//外部
	public void BattleStart(){
		// Entry point from outside; the state reset must finish before the start coroutine reads
		// it.
		BattleInit();
		StartCoroutine(BattleReady());
	}
		

	IEnumerator BattleReady(){

		//ステージテキストとかは事前用意さえしておけば、後からの更新で丁度いい
		EnemyNumText();//今回出現数
		AddMoneyText();//実際獲得出来る報酬


		float tweenTime = 1f;
		// The START text takes half the time to grow, stays until one second has passed, then
		// takes half to shrink.
		float ti = tweenTime * 0.5f;
		//スタート。打ち込み音は件の如くSEPlay
		iTween.ScaleTo(startTxtObj,iTween.Hash("Y",1f,"time",ti,"easetype",iTween.EaseType.linear));
		SoundManager.smg.VoicePlay(Random.Range(11,13),1f);//"スタート!"
		yield return new WaitForSeconds(tweenTime);
		SoundManager.smg.SEPlay(2,1f);
		//半分の時間子要素ごと縮めてキュッと
		iTween.ScaleTo(startTxtObj,iTween.Hash("Y",0,"time",ti,"easetype",iTween.EaseType.linear));
		//スタートテキストがひけた後に演出を
		yield return new WaitForSeconds(ti);

		//初回のバリケードチュートリアル
		//チュートリアル
		if(gameMode == (int)SearchDatabase.mode.StageMode && difficulty == 1 && stageNum == 1){
			// Only stage mode, difficulty 1, stage 1 runs the tutorial; its barricade appears
			// without the item window and without using an item.
			tutoOnFlag = true;
			TutorialManager.tuMg.TapBtnInit();
		}

		//ブロック開始演出（前に動かす）
		if(blkOnFlag && Manager.mg.yonNum > 0 && tutoOnFlag == false){
			//アイテム手持ち確認
			ItemCheckWindowOpen();
		}else if(tutoOnFlag == true){
			// Opening the item window sets timeScale to 0, but these lines still run in the same
			// frame, so the enemy loop starts and its first scaled wait holds until the window
			// closes.
			StartCoroutine(StartYonInst());
		}

		//ゲームプレイ中を開始させる
		gamePlayFlag = true;//アイテム使用の有無に関わらず

		//基地ＨＰゲージとかを表示
		btlUiObj.SetActive(true);
		pausePlObj.SetActive(false);

		//敵インスタンシエイトへ移行
		enemyLoopC = StartCoroutine(EnemyInstLoop());
	}


	//インスタンシエイトループ
	public IEnumerator EnemyInstLoop(){
		// Each pass spawns one enemy base from stageListNow, waits that row's NextTime, then moves
		// to the next row. Stage mode ends at the last row of its stage or of the sheet; endless
		// mode wraps to row 0 and wave 1.
		enInstLoopFlag = true;
		while(true){
			if(gamePlayFlag == false){
				enInstLoopFlag = false;
				yield break;
			}else{

				//ステージ番号が変わったら
				if(stageListNow.StageNum != stageNum){
					// In stage mode, reaching a row of another stage ends spawning.
					if(gameMode == (int)SearchDatabase.mode.StageMode){
						enInstLoopFlag = false;
						yield break;
					}else{
						suvWinFlag = true;
					}
				}
				//エンドレスモードだけの最初のウェーブ
				if(gameMode == (int)SearchDatabase.mode.EndlessMode && stageDataNum == 0){
					// Runs whenever row 0 comes up, including after a wrap, to start the first
					// wave's timer.
					NextWaveTimeSet(stageDataNum,waveNum);
				}

				//エンドレスモードだけのウェーブ経過
				if(stageListNow.StageNum != waveNum && gameMode == (int)SearchDatabase.mode.EndlessMode){
					// With rows of StageNum 1, 1, 2, reaching the third row makes 2 differ from
					// waveNum 1, so waveNum becomes 2 and clearWaveNum goes up by 1.
					waveNum++;
					//難易度に合わせて記録しておく
					clearWaveNum ++;
					// Keeps the highest wave count reached per difficulty.
					if(clearWaveNum > clearWaveMaxNum[difficulty-1]){
						clearWaveMaxNum[difficulty-1] = clearWaveNum;
					}
					//ウェーブ数更新
					StageCountText();//ウェーブ数
					//次のウェーブまでの時間をセット
					NextWaveTimeSet(stageDataNum,waveNum);
				}


				//敵出現
				GameObject instObj = Instantiate(enBaseObj) as GameObject;
				EnemyBase eb = instObj.GetComponent<EnemyBase>();

				//敵オブジェ番号を参照
				int num = stageListNow.EnObjNum;//データリストから記録してくれて良かった
				// The prefab is picked by the row's EnObjNum; the base gets the row's spawn count,
				// interval and row index.
				eb.enemyObj = (GameObject)Resources.Load("Prefabs/enemyObj_" + num);
				eb.instMaxNum = stageListNow.InstMaxNum;
				eb.instTime = stageListNow.InstTime;
				eb.dataNum = stageDataNum;


				// Scaled time, so pauses and the bomb cut-in stretch this wait.
				yield return new WaitForSeconds(stageListNow.NextTime);

				//ステージ終わりだったらループの最初に戻して（エンドレスだったらウェーブ番号も初期化)続行
				if(gamePlayFlag == false){
					enInstLoopFlag = false;
					yield break;
				}
				if(Manager.mg.stageList.sheets[0].list.Count == stageDataNum + 1){
					if(gameMode == (int)SearchDatabase.mode.StageMode){
						enInstLoopFlag = false;
						yield break;
					}else{
						// -1 so that the increment below lands on row 0.
						stageDataNum = -1;
						waveNum = 1;
					}
				}
				stageDataNum++;//次の敵一覧ナンバー
				stageListNow = Manager.mg.stageList.sheets[0].list[stageDataNum];

			}
		}
	}

	/// <summary>
	/// インスペクターで登録された情報より指定番号の情報を確認
	/// スタージ番号順に記録されているう前提だから条件分岐させておく
	/// </summary>
	public void NextWaveTimeSet(int snum ,int wnum){
		// Adds NextTime from row snum onward while the following rows keep StageNum wnum. For
		// example, two wave-2 rows with 5 and 7 give a 12-second countdown.
		nextWaveCt = 0f;
		for(int i=Manager.mg.stageList.sheets[0].list.Count-snum,j=0;j<i;j++){
			nextWaveCt += Manager.mg.stageList.sheets[0].list[j+snum].NextTime;
			if(i == j+1){
				break;
			}else if(Manager.mg.stageList.sheets[0].list[j+snum+1].StageNum != wnum){
				break;
			}
		}
		// The previous wave's count is stopped, so only one coroutine decrements nextWaveCt.
		if(nextWaveC != null){
			StopCoroutine(nextWaveC);
		}
		nextWaveC = StartCoroutine(NextWaveTimeCount());
	}

	/// <summary>
	/// 次のウェーブ経過計測
	/// </summary>
	float nextWaveCt;	//次のウェーブまでの残り時間
	Coroutine nextWaveC;	//次のウェーブ経過計測コルーチン用
	//次のウェーブまで経過計測
	IEnumerator NextWaveTimeCount(){
		//時間切れかゲーム終了で中断
		while(nextWaveCt > 0 && gamePlayFlag){
			nextWaveCt -= 1f * Time.deltaTime;

			WaveCountText();
			yield return new WaitForSeconds(0);
		}
	}
		
	/// <summary>
	/// 武器ロック確認
	/// </summary>
	public void WeaponLockCheck(){
		// Icon i hides once difficulty-1 clears reach 5, 15, 25 or 35. With 16 clears, icons 0 and
		// 1 hide. The method only shows or hides objects.
		lockWpObj.SetActive(true);
		//とりあえず　5 15 25 35 解放と決め打つ
		for (int i = 0; i < 4; i++) {
			lockWpIconObj[i].SetActive(true);
			if(Manager.mg.totalStageClearNum[0] >= 5 + i * 10){
				lockWpIconObj[i].SetActive(false);
			}
		}
		//特定の条件下ではロックなし(ロックがかかる難易度以上なら)
		if(gameMode == (int)SearchDatabase.mode.EndlessMode || difficulty > 1){
			lockWpObj.SetActive(false);
		}
	}


	//武器選択
	public void WeaponSelect(int num){
		//一時停止中は武器選択タブ触りようがないけど一応
		if(Time.timeScale == 0){
			return;
		}
		// Choosing the current weapon again does nothing.
		if(wpIdNow != num) {
			wpIdNow = num;
			BltNumText ();
			//ゲーム内ならかちっと
			if (gamePlayFlag) {
				SoundManager.smg.SEPlay (1,1f);
			}
			//残弾がなくなったことで武器切り替え時リロード演出
			if(bltZandan[wpIdNow] == 0){
				StartCoroutine(MainReloadCount());
			}
			ReloadCircle.relMg.BulletObjInit ();

			//武器アイコン設定
			if(wpThumImg == null){
				wpThumImg = wpThumObj.GetComponent<Image>();
			}
			if(wpIdNow != 4){//アイスは特殊演出オブジェが基本武器グラを使用するから
				wpThumImg.sprite = Resources.Load<Sprite>("Images/wp_" + wpIdNow);
			}else{
				wpThumImg.sprite = Resources.Load<Sprite>("Images/iceexp");
			}

			//見る場所を動かす・前に出す
			//やっていることは初期化と、選択中の武器のゲージの移動
			for(int i=0;i < weaponLv.Length;i++){
				GaugePosReset(i);
				if(wpIdNow == i){

					GaugePosMove(wpIdNow);
				}
			}
		}
	}

	//爆撃　味方フィールドで一番上に弾を発射して爆発
	public void BombShoot(){
		//一時停止中は爆撃できない
		if(Time.timeScale == 0){
			return;
		}
		// The tutorial bomb uses no stock, ignores the battle cap and does not save.
		if(tutoOnFlag == true && bombFlag == false && gamePlayFlag == true && gameMode == (int)SearchDatabase.mode.StageMode && stageNum == 1 && difficulty == 1){
			bombFlag = true;
			Instantiate(bombObj);
			return;
		}

		// A normal bomb needs stock, a free bomb slot and room under bombBtlMax. The global stock
		// drops and is saved at once, so the bomb stays spent even after a retire.
		if(Manager.mg.bombNum > 0 && bombFlag == false && gamePlayFlag == true && bombBtlNum < bombBtlMax){
			bombFlag = true;
			Manager.mg.bombNum -= 1;//一度使ったら減る
			bombBtlNum++;//使用した数を確認（実際に持ち込む爆弾に制限をかけてる
			BombNumText();

			//爆撃オブジェを実体化
			Instantiate(bombObj);

			Manager.mg.DataSave();

		}
	}

	/// <summary>
	/// バレット弾発射処理
	/// </summary>
	public void BulletShoot(){
		//音声ランダム処理
		if(Random.Range (0,100) < 10) {
			// About 10% of shots play voice 1, 2 or 3.
			SoundManager.smg.VoicePlay (Random.Range (1, 4), 1f);
		}

		//発射SE
		SoundManager.smg.SEPlay(wpIdNow+3,1f);

		for(int i = 0;i < weaponBltNum[wpIdNow];i++){//多弾発射数分繰り返す

			Attacker.atkMg.AtkerImgChangeStart(fireRate[wpIdNow]*0.75f);

			//弾発射
			GameObject bltObj = Instantiate(
				bulletObj[wpIdNow],
				new Vector2(PlayerManager.plMg.attackerPos.x+1f,PlayerManager.plMg.attackerPos.y+3f),
				transform.rotation) as GameObject;


			//射出
			float airad = BattleCommon.GetAim(bltObj.transform.position,PlayerManager.plMg.tapPoint);
			Bullet blt = bltObj.GetComponent<Bullet>();
			blt.bltLv = weaponLv[wpIdNow];
			blt.bltType = weaponType[wpIdNow];//弾に属性を持たせる


			// Spreads bullets evenly over 40 degrees with integer steps. Three bullets give 40/2 =
			// 20, so aim-20, aim and aim+20; four give 13, so -20, -7, 6, 19. A single bullet
			// skips this and avoids dividing by zero.
			if(weaponBltNum[wpIdNow] > 1){
				//全部で角度40度分のバリエーション(暫定
				int ranNum = 40;
				int revNum = ranNum/(weaponBltNum[wpIdNow]-1);
				airad -= (ranNum/2);
				airad += (i * revNum);
			}

			blt.bltAtk = bltAtkNum[wpIdNow];
			blt.knockPow = knockPow[wpIdNow];
			//凍結玉なら凍結も参照してくる
			if(wpIdNow == 4){
				blt.iceTime = bltIceTime[wpIdNow];
				blt.iceSpd = bltIceSpd[wpIdNow];
			}

			//まっすぐ投げつける
			bltObj.GetComponent<Rigidbody2D>().velocity = BattleCommon.SetVelocity(airad,bltSpd[wpIdNow]);
			// Quaternion.Euler reads airad as degrees, and the velocity uses the same angle.
			bltObj.transform.rotation = Quaternion.Euler(0,0,airad);

			//消える座標
			float num = 2.5f;
			//蜂と氷は画面からアタリ判定を消すから調整修正
			if(wpIdNow == 1 || wpIdNow == 4){//アイスは当たり判定が本陣付近からに変更
				num = 0;
			}
			// Bullets are removed 2.5 past the tap point's x, or right at it for weapons 1 and 4.
			blt.destroyPoint = PlayerManager.plMg.tapPoint.x + num;


			//記録していたステータスを参照するように切り替え
			//リロード
			if(i == 0){
				// The fire-rate countdown starts once per shot, not once per bullet.
				FireRateCountStart(wpIdNow);//アイスだとフリーズ演出が発射間隔を超えるので、帯同であるとは言え始点リロードと分けることにした(1/5)
			}
			// Every bullet of a spread uses one round; reaching zero starts the reload for that
			// weapon.
			bltZandan[wpIdNow]--;
			ReloadCircle.relMg.BulletObjRefresh();
			//残弾が無くなったらリロード開始
			if(bltZandan[wpIdNow] <= 0){
				StartCoroutine(ReloadCount(wpIdNow));
			}
			//残弾数
			BltNumText();

			//それぞれの弾が更新かけていけるようにし向ける
			blt.BulletInit();

		}
	}

	/// <summary>
	/// 発射間隔計測・次弾遅延計測を分ける
	/// </summary>
	public void FireRateCountStart(int wpId){
		StartCoroutine(FireRateCount(wpId));
	}
	//発射間隔計測(弾速)
	IEnumerator FireRateCount(int wpId){
		// Counts down by scaled time and snaps to 0 whether it runs out or play ends.
		frCount[wpId] = fireRate[wpId];
		while(frCount[wpId] > 0){
			if(gamePlayFlag == false){
				break;
			}
			frCount[wpId] -= 1	* Time.deltaTime;

			yield return new WaitForSeconds(0);
		}
		if(frCount[wpId] != 0){
			frCount[wpId] = 0;
		}
	}

	//メインリロードゲージ計測・モーションだけ
	IEnumerator MainReloadCount(){
		reMainObj.SetActive(true);
		if(reMainImg == null){
			reMainImg = reMainGaugeObj.GetComponent<Image>();
		}
		float rate = 0;
		// Follows whichever weapon is selected each frame, so switching weapons mid-reload moves
		// the gauge to the new weapon. Fill is remaining over total, draining from 1 to 0.
		while(reloadCount[wpIdNow] > 0){
			rate = reloadCount[wpIdNow] / reloadTime[wpIdNow];
			reMainImg.fillAmount = rate;
			yield return new WaitForSeconds(0);
		}
		reMainObj.SetActive(false);
	}

	//リロード計測・遅延計測 引数はバレット配列の番号
	IEnumerator ReloadCount(int wpId){
		// Shows the weapon's own small gauge and the main gauge, and counts down by scaled time.
		// Rounds are refilled at the end even when play ends early.
		reloadCount[wpId] = reloadTime[wpId];
		//武器のゲージ・全部初期位置へ
		for(int i=0;i<weaponLv.Length;i++){
			GaugePosReset(i);
		}
		//使っているもの表示
		reGeObj[wpId].SetActive(true);

		//武器切り替えされた際にリロードが表示されないので
		StartCoroutine(MainReloadCount());
		while(reloadCount[wpId] > 0){
			if(gamePlayFlag == false){
				break;
			}
			reloadCount[wpId] -= 1	* Time.deltaTime;
			//武器のゲージ
			gge_w[wpId].GaugeUpAct(reloadCount[wpId],reloadTime[wpId]);
			yield return new WaitForSeconds(0);
		}
		if(reloadCount[wpId] != 0){
			reloadCount[wpId] = 0;
		}
		bltZandan[wpId] = bltMaxNum[wpId];//弾数リセット
		BltNumText();//リロード中に残弾テキストが更新されないのでここで直しておく
		//武器のゲージ・リセット、表示切り
		gge_w[wpId].GaugeReset();
		reGeObj[wpId].SetActive(false);
		ReloadCircle.relMg.BulletObjRefreshAll();//武器残弾連動オブジェすべての残弾数更新
	}
		
	//武器ゲージ初期化　座標を初期座標に戻す
	void GaugePosReset(int wpId){
		reGeObj[wpId].transform.position =reGePos[wpId];
	}
	//指定の座標へ移動
	void GaugePosMove(int wpId){
		//画像表示範囲から外してるの前提
		Vector2 pos = reGePos[wpId];
		// Whatever the home point, the result is (1.23, -1): pos.x minus (pos.x - 1.23), and pos.y
		// minus (pos.y + 1).
		float xNum = pos.x - 1.23f;
		float yNum = pos.y - -1f;
		reGeObj[wpId].transform.position = new Vector2(pos.x - xNum,pos.y - yNum);
	}



	//敵の数を表示
	public void EnemyNumText(){
		if(gameMode == (int)SearchDatabase.mode.StageMode){
			// Enemies left to defeat; endless mode shows the wave timer in this text instead.
			enNumText.text = "" + (huntClearNum - huntEnNum);
		}
	}
	//ステージ数またはウェーブ数表示
	public void StageCountText(){
		if(gameMode == (int)SearchDatabase.mode.StageMode){
			stageNumText.text = "Stage." + stageNum;
		}else{
			stageNumText.text = "Wave." + waveNum;
		}
	}
	//次のウェーブまでの時間表示
	public void WaveCountText(){
		
		enNumText.text = "Next:" + nextWaveCt.ToString("f1");
	}


	//獲得報酬テキスト
	public void AddMoneyText(){
		addMoneyText.text = "+" + addMoney;
	}

	//弾数
	public void BltNumText(){
		bltNumText.text = "" + bltZandan[wpIdNow] + "/" + bltMaxNum[wpIdNow];
	}
	//爆弾数表示
	public void BombNumText(){
		// Bombs left over the cap; with a cap of 5 and 2 used, it shows "3/5".
		bombNumText.text = "" + (bombBtlMax - bombBtlNum) + "/" + bombBtlMax;
	}

	//本陣ダメージ演出
	public void BaseDamage(int num){
		// Hits are ignored outside play and while a bomb is active.
		if(gamePlayFlag && bombFlag == false){

			SoundManager.smg.SEPlay(18,1f);//ダスッと

			Vector2 pos = baseObj.transform.position;
			GameObject dst = Instantiate(baseDustObj,
				new Vector2(pos.x, pos.y + 3),
				transform.rotation) as GameObject;
			dst.GetComponent<Rigidbody2D>().velocity = new Vector2(Random.Range(0.5f,1.5f),Random.Range(3f,5f));
			Destroy(dst,2f);

			playerBaseHp -= num;
			// Integer division: with a maximum of 15 the threshold is 7, so pinch starts at 6 HP
			// or less.
			if(playerBaseHp < playerBaseHpMax/2){
				Attacker.atkMg.PinchInStart();
			}
			// HP is clamped at zero before the gauge draws it, and zero opens the result screen.
			if(playerBaseHp <0){
				playerBaseHp = 0;
			}
			gge.GaugeActStart(playerBaseHp,playerBaseHpMax);
			//ゲームオーバーか
			if(playerBaseHp <= 0){
				ResultManager.rsltMg.ResultStart();
			}
		}
	}
	//被弾時の地震演出
	public void BaseShakeStart(){
		// Each hit resets the shake time; a shake already running simply lasts longer.
		baseShCount = 1f;
		//もし振動中なら振動処理に飛んでいかない
		if(baseShFlag){
			return;
		}
		StartCoroutine(BaseShakeAct());
	}
	//地震演出コルーチン
	IEnumerator BaseShakeAct(){
		baseShFlag = true;
		float shTime = 0.3f;
		while(baseShCount > 0){
			//ゲームプレイ中でなくなったら中断
			if(gamePlayFlag == false){
				break;
			}
			baseShCount -= shTime;
			iTween.ShakeScale(baseObj,iTween.Hash("y",0.035f,"time",shTime,"easetype",iTween.EaseType.linear));
			yield return new WaitForSeconds(shTime);
		}
		baseShFlag = false;
	}


	//一時停止
	public void GamePause(){
		//爆撃時など実は、停止中にクリックすると処理だけが進んでて
		//停止解除した瞬間に処理が正しく反映されてないように見える挙動がある
		//だのでここに処理をハマらせておく
		if(Time.timeScale == 0){
			return;
		}
		pausePlObj.SetActive(true);
		Time.timeScale = 0;

		//一時停止中広告枠表示
		AdManager.adMg.AdSetVisibility(true, AdManager.adMg.imobaBannerId);
	}
	//逃げる
	public void GameRetire(){
		// Restores time before the result screen, since the pause set it to 0.
		Time.timeScale = 1;
		btlUiObj.SetActive(false);//ゲームシーン要素非表示
		ResultManager.rsltMg.ResultStart();//リザルト処理
		//広告枠隠す
		AdManager.adMg.AdSetVisibility(false, AdManager.adMg.imobaBannerId);
	}
	//戦う
	public void GamePlayBack(){
		Time.timeScale = 1;
		pausePlObj.SetActive(false);//一時停止プレート表示終わり

		//広告枠隠す
		AdManager.adMg.AdSetVisibility(false, AdManager.adMg.imobaBannerId);
	}

	//アイテム手持ち確認
	public void ItemCheckWindowOpen(){
		itemChkWinObj.SetActive(true);
		// Freezes time while the player decides; ItemCheckWindowClose restores it.
		Time.timeScale = 0;
	}
	public void ItemCheckWindowClose(int num){
		Time.timeScale = 1;
		itemChkWinObj.SetActive(false);
		//使う選択をした場合
		if(num == 1){
			StartCoroutine(StartYonInst());
		}
	}




	//バリケード下から現れるインスト
	IEnumerator StartYonInst(){
		//煙とドン
		SoundManager.smg.SEPlay(17,1f);
		float tweenTime = 0.2f;

		Vector2 pos = blockItemObj.transform.position;
		GameObject inShObj = Instantiate(btlMg.smokeObj, new Vector2(pos.x,pos.y-1.5f),transform.rotation) as GameObject;
		// The smoke squashes over 0.2 seconds, and the barricade appears halfway through, at 0.1
		// seconds.
		iTween.ScaleTo(inShObj,iTween.Hash("y",0f,"time",tweenTime,"easetype",iTween.EaseType.easeOutQuad));
		Destroy(inShObj,tweenTime);

		yield return new WaitForSeconds(tweenTime * 0.5f);
		//インスト
		instBlkObj = Instantiate(blockItemObj);
		instBlkObj.transform.SetParent(blkParentObj.transform,false);
		ItemBlock itb = instBlkObj.GetComponent<ItemBlock>();
		// The barricade's HP comes from the saved maximum before ItemInit runs.
		itb.blkHpMax = Manager.mg.yonMaxHpNum;
		itb.ItemInit();

		//チュートリアル中はアイテムが減らない
		if(tutoOnFlag && gameMode == (int)SearchDatabase.mode.StageMode && stageNum == 1 && difficulty == 1){
			// The tutorial barricade does not use up an item.
			yield break;
		}
		//アイテムを減らそう
		Manager.mg.yonNum--;
	}


	//バトルマネージャーからメッセージウインドウを出す
	public void BtlMesWindowOpen(string mes){
		btlMesWinObj.SetActive(true);
		btlMesText.text = mes;
		// Freezes play until BtlMesWindowClose sets time back to 1.
		Time.timeScale = 0;
	}
	//バトルマネージャーからメッセージウインドウを閉じる
	public void BtlMesWindowClose(){
		Time.timeScale = 1;
		btlMesWinObj.SetActive(false);
	}


}
