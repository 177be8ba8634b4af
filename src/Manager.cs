/*
 * Singleton that switches between the title, menu, battle, shop, loading and event screens and
 * stores progress in PlayerPrefs. It also runs two reward cooldowns, a video reward and a tweet
 * reward, each kept as seconds left plus a wait flag. Elapsed time counts down both cooldowns:
 * each second in Update while outside the title, and by the real gap between quit and relaunch at
 * load and on resume. Screen changes go through FadeStart or LoadStart, which end in SceneChange.
 * The load path may detour to an event screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using UnityEngine.UI;

public class Manager : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so other components can use it from Start onward.
	/// </summary>
	public static Manager mg;

	public int sceneId;

	public int moneyPt;
	public int purchasePt;
	public int moneyPtMax;
	public int bombMaxNum;
	public int bombNum;
	public int bombLv;
	public int yonMaxNum;
	public int yonNum;
	public int yonMaxHpUpNum;
	public int yonMaxHpNum;
	public int totalStageNum;
	public int [] totalStageClearNum;

	public int maioAdPoint;
	public int maioAdTime;
	public int twitterAdTime;

	public int enemyBustNum;

	public float loadTime;
	/// <summary>
	/// Current alpha of the black-out overlay. It persists between fades.
	/// </summary>
	private float aNum;

	public long dateTimeAppStart;
	public long dateTimeAppQuit;
	public long dateTimeAppDiffe;

	public bool eventOnFlag;
	public bool fadeFlag;
	public bool tweetFlag;

	public GameObject titleScnObj;
	public GameObject menuScnObj;
	public GameObject shopScnObj;
	public GameObject btlScnObj;
	public GameObject loadScnObj;
	public GameObject eventScnObj;
	public GameObject blkOutObj;
	public GameObject headerPointObj;
	private Image blkOutImg;
	public GameObject loadGgeObj;
	public GameObject maioAdZoneObj;
	public GameObject maioPlayBtn;
	public GameObject maioPlayWin;
	public GameObject twitterWinObj;
	public GameObject messWinObj;
	public GameObject ssImgObj;
	public Text maioTxt;
	public Text maioComTxt;
	public Text twComTxt;
	public Text mesComTxt;
	public Text twMesTxt;

	private Gauge loadGge;

	public Text moneyText;
	public Text moneyPuText;
	public Text bombText;

	public float appTimer;
	/// <summary>
	/// Seconds left before the video reward can be offered again. It counts only while acceptWait
	/// is 1.
	/// </summary>
	private int acceptTime;
	private int acceptTwTime;
	/// <summary>
	/// 1 while the video reward is on cooldown, 0 when available. acceptTwWait works the same for
	/// the tweet reward.
	/// </summary>
	public int acceptWait;
	public int acceptTwWait;

	public Entity_stagelist stageList;
	public Entity_weaponlist weaponList;

	private const string developerGoogleURL = "https://play.google.com/store/apps/developer?id=ExampleStudio";
	private const string gameGoogleURL = "https://play.google.com/store/apps/details?id=com.example.game";
	private const string developerAppleURL = "http://www.studio.example/info/sp/";
	private const string gameAppleURL = "";

	private void Awake () {
		mg = this;
	}

	private void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		loadGge = loadGgeObj.GetComponent<Gauge> ();
		// Counts distinct stage numbers by bumping the counter each time a row differs from the
		// current count. Rows with StageNum 1,1,2,2 give 2.
		for (int i = 0; i < stageList.sheets[0].list.Count; i++) {
			if (stageList.sheets[0].list[i].StageNum != totalStageNum) {
				totalStageNum += 1;
			}
		}

		// Loading must come before the first scene so that the menu and battle state reflect saved
		// data.
		DataLoad ();

		SceneChange (0);
	}

	private void Update () {
		if (sceneId != 0){	//タイトル画面中以外は起動時間を1秒ごとにカウントし、経過時間を減算して補填する
			appTimer += 1 * Time.deltaTime;
			// Once a second has built up, exactly one second is passed on. Any extra from a long
			// frame is dropped.
			if (appTimer >= 1) {
				appTimer = 1;
				DateTimeFormatActive((long)appTimer);
				appTimer = 0;
			}
		}
	}

	public void DataSave () {	//ゲームデータの記録
		PlayerPrefs.SetInt("moneypt", moneyPt);
		PlayerPrefs.SetInt("purchasept", purchasePt);
		PlayerPrefs.SetInt("bombnum", bombNum);
		PlayerPrefs.SetInt("yonnum", yonNum);
		PlayerPrefs.SetInt("enemybustnum", enemyBustNum);
		PlayerPrefsX.SetIntArray ("totalstageclearnum", totalStageClearNum);
		// Base HP and weapon levels live on BattleManager, so that singleton must exist when
		// saving.
		PlayerPrefs.SetInt ("basehpmax", BattleManager.btlMg.playerBaseHpMax);
		PlayerPrefs.SetInt ("yonhpmax", yonMaxHpNum);
		PlayerPrefsX.SetIntArray ("weaponlv", BattleManager.btlMg.weaponLv);
		PlayerPrefs.SetInt("acceptwait", acceptWait);
		PlayerPrefs.SetInt("accepttwwait", acceptTwWait);
		PlayerPrefsX.SetIntArray ("wavemaxnum", BattleManager.btlMg.clearWaveMaxNum);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Kept apart from DataSave so the quit time is written only on pause or quit, where the next
	/// launch measures the gap.
	/// </summary>
	private void TimeDataSave () {	//アプリ終了時に時間を記録
		dateTimeAppQuit = DateTime.Now.Ticks;
		PlayerPrefs.SetString ("datetimeappquit", dateTimeAppQuit.ToString());
		PlayerPrefs.SetInt ("accepttime", acceptTime);
		PlayerPrefs.SetInt ("accepttwtime", acceptTwTime);
		PlayerPrefs.Save();
	}

	public void DataLoad () {	//保存したゲームデータを読み込む
		// Cooldown state loads first because DateTimeFormat immediately subtracts the offline time
		// from it.
		acceptTime = PlayerPrefs.GetInt ("accepttime", maioAdTime);
		acceptTwTime = PlayerPrefs.GetInt ("accepttwtime", twitterAdTime);
		acceptWait = PlayerPrefs.GetInt("acceptwait", 0);
		acceptTwWait = PlayerPrefs.GetInt("accepttwwait", 0);
		DateTimeFormat ();
		// First-launch defaults are 3000 money, 3 bombs and 7 of yonNum.
		moneyPt = PlayerPrefs.GetInt ("moneypt", 3000);
		purchasePt = PlayerPrefs.GetInt ("purchasept", 0);
		bombNum = PlayerPrefs.GetInt ("bombnum", 3);
		yonNum = PlayerPrefs.GetInt ("yonnum", 7);
		enemyBustNum = PlayerPrefs.GetInt ("enemybustnum", 0);
		// The saved array is read with the length of the array set in the inspector.
		totalStageClearNum = PlayerPrefsX.GetIntArray("totalstageclearnum", 0, totalStageClearNum.Length);
		// Falls back to the value already on BattleManager when nothing is saved.
		BattleManager.btlMg.playerBaseHpMax = PlayerPrefs.GetInt ("basehpmax", BattleManager.btlMg.playerBaseHpMax);
		BattleManager.btlMg.weaponLv = PlayerPrefsX.GetIntArray ("weaponlv", 1, BattleManager.btlMg.weaponLv.Length);
		yonMaxHpNum = PlayerPrefs.GetInt ("yonhpmax", yonMaxHpNum);
		BattleManager.btlMg.clearWaveMaxNum = PlayerPrefsX.GetIntArray ("wavemaxnum", 0, BattleManager.btlMg.clearWaveMaxNum.Length);
	}

	/// <summary>
	/// Each screen case turns on its own root object and turns the others off. It also sets the
	/// header, ad zone, banner ads and music for that screen. An unknown id still updates sceneId
	/// but leaves all objects as they were.
	/// </summary>
	public void SceneChange ( int sceneNum ) {

		Resources.UnloadUnusedAssets();
		sceneId = sceneNum;

		switch ( sceneNum ) {
		
		case 0:	//タイトル
			titleScnObj.SetActive ( true );
			menuScnObj.SetActive ( false );
			btlScnObj.SetActive ( false );
			shopScnObj.SetActive ( false );
			loadScnObj.SetActive ( false );
			eventScnObj.SetActive ( false );
			headerPointObj.SetActive ( false );
			maioAdZoneObj.SetActive ( false );
			MenuManager.mnMg.lockDifObj.SetActive ( false );
			MenuManager.mnMg.BgScrollStart ();
			AdManager.adMg.AdSetVisibility (false, AdManager.adMg.imobaBannerId);
			AdManager.adMg.AdSetVisibility (false, AdManager.adMg.mediumId);
			break;

		case 10:	//メニュー画面
			// Starts menu music only when nothing is playing, so moving between menu and shop does
			// not restart the track.
			if (!SoundManager.smg.audioSource_BGM[0].isPlaying) {
				SoundManager.smg.BGMStopToPlay (1);
			}
			titleScnObj.SetActive ( false );
			menuScnObj.SetActive ( true );
			btlScnObj.SetActive ( false );
			shopScnObj.SetActive ( false );
			loadScnObj.SetActive ( false );
			eventScnObj.SetActive ( false );
			headerPointObj.SetActive ( true );
			maioAdZoneObj.SetActive ( true );
			// Runs the menu's refresh and lock checks on every entry, so the values shown match
			// the latest saved progress.
			MenuManager.mnMg.ItemYonNumTextRefresh ();
			if (yonNum <= 0 ) {
				MenuManager.mnMg.ItemYonOnOffBtn ();
			}
			MenuManager.mnMg.lockDifObj.SetActive ( true );
			MoneyTextRefresh ();
			MenuManager.mnMg.StageNumTextSet ();
			MenuManager.mnMg.WaveMaxNumTextRefresh ();
			MenuManager.mnMg.StageBtnInst();
			MenuManager.mnMg.DiffLockCheck ();
			MenuManager.mnMg.StageOpenCheck ();
			MenuManager.mnMg.SuvModeLockCheck ();
			MenuManager.mnMg.StatusPanelClose ();
			MenuManager.mnMg.BgScrollStart ();
			AdManager.adMg.AdSetVisibility (true, AdManager.adMg.imobaBannerId);
			AdManager.adMg.AdSetVisibility (false, AdManager.adMg.mediumId);
			break;

		case 20:	//バトル画面
			titleScnObj.SetActive ( false );
			menuScnObj.SetActive ( false );
			btlScnObj.SetActive ( true );
			shopScnObj.SetActive ( false );
			loadScnObj.SetActive ( false );
			eventScnObj.SetActive ( false );
			headerPointObj.SetActive ( false );
			maioAdZoneObj.SetActive ( false );
			MenuManager.mnMg.lockDifObj.SetActive ( false );
			BattleManager.btlMg.BattleStart ();
			AdManager.adMg.AdSetVisibility (false, AdManager.adMg.imobaBannerId);
			AdManager.adMg.AdSetVisibility (false, AdManager.adMg.mediumId);
			break;

		case 30:	//ショップ画面
			if (!SoundManager.smg.audioSource_BGM[0].isPlaying) {
				SoundManager.smg.BGMStopToPlay (1);
			}
			titleScnObj.SetActive ( false );
			menuScnObj.SetActive ( false );
			btlScnObj.SetActive ( false );
			shopScnObj.SetActive ( true );
			loadScnObj.SetActive ( false );
			eventScnObj.SetActive ( false );
			headerPointObj.SetActive ( true );
			maioAdZoneObj.SetActive ( false );
			MenuManager.mnMg.lockDifObj.SetActive ( false );
			TwitterWindowClose ();
			MenuManager.mnMg.BgScrollStart ();
			ShopManager.spMg.ShopWeaponLockCheck ();
			MenuManager.mnMg.StatusPanelClose ();
			MoneyTextRefresh ();
			AdManager.adMg.AdSetVisibility (false, AdManager.adMg.imobaBannerId);
			AdManager.adMg.AdSetVisibility (false, AdManager.adMg.mediumId);
			// An interstitial ad is requested on each entry to the shop.
			AdManager.adMg.InterStitialShow ();
			break;

		case 40:	//ロード画面
			SoundManager.smg.BGMStop ();
			MenuManager.mnMg.BgScrollStop ();
			titleScnObj.SetActive ( false );
			menuScnObj.SetActive ( false );
			btlScnObj.SetActive ( false );
			shopScnObj.SetActive ( false );
			loadScnObj.SetActive ( true );
			eventScnObj.SetActive ( false );
			headerPointObj.SetActive ( false );
			maioAdZoneObj.SetActive ( false );
			MenuManager.mnMg.lockDifObj.SetActive ( false );
			MenuManager.mnMg.StatusPanelClose ();
			TwitterWindowClose ();
			AdManager.adMg.AdSetVisibility (false, AdManager.adMg.imobaBannerId);
			AdManager.adMg.AdSetVisibility (true, AdManager.adMg.mediumId);
			break;

		case 50:	//イベント画面
			// Event music depends on whether the current event belongs to a stage, where -1 means
			// none.
			if ( EventManager.evMg.eventListNow.stageID != -1 ) {
				SoundManager.smg.BGMStopToPlay (5);
			}else {
				SoundManager.smg.BGMStopToPlay (6);
			}
			MenuManager.mnMg.BgScrollStop ();
			titleScnObj.SetActive ( false );
			menuScnObj.SetActive ( false );
			btlScnObj.SetActive ( false );
			shopScnObj.SetActive ( false );
			loadScnObj.SetActive ( false );
			eventScnObj.SetActive ( true );
			headerPointObj.SetActive ( false );
			maioAdZoneObj.SetActive ( false );
			MenuManager.mnMg.lockDifObj.SetActive ( false );
			TwitterWindowClose ();
			EventManager.evMg.EventLoad ();
			AdManager.adMg.AdSetVisibility (false, AdManager.adMg.imobaBannerId);
			AdManager.adMg.AdSetVisibility (false, AdManager.adMg.mediumId);
			break;
		default:
			break;
		}
	}

	public void MoneyTextRefresh () {	//ボタンのテキストを購入情報と合わせる
		moneyText.text = "" + moneyPt;
		moneyPuText.text = "" + purchasePt;
		bombText.text = "" + bombNum;
	}

	public void LoadStart ( int nextScnNum ) {	//ロード画面を経て次のシーンに移行
		// The loading screen is turned on before the gauge reset, so the gauge object is active
		// when its width is read.
		SceneChange (40);	//ローディング画面に移行
		loadGge.GaugeReset ();	//ローディング用のゲージをリセット
		StartCoroutine (LoadCount (nextScnNum));
	}

	private IEnumerator LoadCount( int nextScnNum ) {	//ローディング画面をロード時間の間表示し、次のシーンに移行　
		// In stage mode, a battle request is redirected to the event screen when EventCheck sets
		// eventOnFlag.
		if ( nextScnNum == 20 && BattleManager.btlMg.gameMode == (int)SearchDatabase.mode.StageMode ) {	//マップ選択画面から戦闘画面へ移行する場合は、イベント情報をチェック
			EventManager.evMg.EventCheck ();	//有効なイベントをチェック
			if ( eventOnFlag ){	//会話イベントが起動条件を満たしている場合はイベント画面へ移行
				nextScnNum = 50;
			} 
		} else if ( nextScnNum == 50 && BattleManager.btlMg.gameMode == (int)SearchDatabase.mode.StageMode ) {
			EventManager.evMg.EventEndingSet ();
		}
		float loadCount = 0;
		// Fills the gauge over loadTime seconds, one frame per step. The scene changes only after
		// the full time.
		while ( loadTime > loadCount ) {
			loadCount += 1 * Time.deltaTime;
			loadGge.GaugeUpAct ( loadCount, loadTime );
			yield return new WaitForSeconds (0);
		}
		SceneChange (nextScnNum);	//次の画面に移行
	}

	public void AllObjDestroy () {	//ステージリセット時に全オブジェクトをリセット
		ObjectDestroy ("EnemyBase");
		ObjectDestroy ("Shadow");
		ObjectDestroy ("Bullet");
		ObjectDestroy ("Enemy");
	}

	public void FadeStart ( int nextScId ) {	//画面暗転開始命令
		// Further fade requests are ignored until the current fade finishes.
		if (fadeFlag) {
			return;
		}
		fadeFlag = true;

		if (sceneId != 0 ) {
			SoundManager.smg.SEPlay(1, 1f);
		}
		StartCoroutine (FadeAct (nextScId));
	}

	private IEnumerator FadeAct( int nextScId ) {	//次の画面を表示する際に暗転し、暗転してから画面移動開始
		TwitterWindowClose ();
		if (blkOutImg == null ){
			blkOutImg = blkOutObj.GetComponent <Image> ();
		}
		// Ten steps of 0.1 alpha, 0.05 s apart, take about half a second to reach black. The scene
		// switches while hidden, and then the overlay fades out the same way.
		while ( aNum < 1 ) {
			aNum += 0.1f;
			blkOutImg.color = new Color ( 0, 0, 0, aNum );
			yield return new WaitForSeconds ( 0.05f );
		}

		Manager.mg.SceneChange ( nextScId );

		while ( aNum > 0 ) {
			aNum -= 0.1f;
			blkOutImg.color = new Color ( 0, 0, 0, aNum );
			yield return new WaitForSeconds ( 0.05f );
		}

		// Float steps may stop slightly off zero, so alpha is forced to exactly 0 before the next
		// fade.
		aNum = 0;
		blkOutImg.color = new Color ( 0, 0, 0, aNum );
		fadeFlag = false;
	}

	public void BombNumPlus () {	//戦略兵器の所持数を増加
		if (bombNum < bombMaxNum) {
			bombNum += 1;
		}
	}

	public void MoneyPlus( int num ){	//ゲーム内所持金の増加
		moneyPt += num;
		// Money is capped at moneyPtMax. Purchased points below share the same cap.
		if (moneyPt > moneyPtMax) {
			moneyPt = moneyPtMax;
		}
	}

	public void PurPointPlus ( int num ) {	//有料ポイントの増加
		purchasePt += num;
		if(purchasePt > moneyPtMax){
			purchasePt = moneyPtMax;
		}
	}

	public void ObjectDestroy ( string objTag ){	//特定のオブジェクトを一掃
		GameObject[] destroyTarget = GameObject.FindGameObjectsWithTag (objTag);
		if ( destroyTarget != null ) {
			foreach ( GameObject g in destroyTarget ) {
				Destroy (g);
			}
		}
	}

	public void TwitterOpen () {	//ツイッター送信開始命令
		// Blocked during a fade and while a share is already running.
		if (fadeFlag) {
			return;
		}
		if (tweetFlag) {
			return;
		}
		tweetFlag = true;
		StartCoroutine (ScreenShootShare());	//スクリーンショット表示完了後にシェア画面起動
	}

	private IEnumerator ScreenShootShare () {	//シェア起動する際にスクリーンショットを行い、シェア画面を起動
		TwitterWindowClose ();
		ssImgObj.SetActive (true);
		Application.CaptureScreenshot ("screenShot.png");
		// Waits one frame so the capture is taken while ssImgObj is showing, then hides it.
		yield return new WaitForEndOfFrame ();
		ssImgObj.SetActive (false);
		string message = "キョンシーと大乱闘アプリ！\n#キョンシー #ゲーム\n";
		string url = "Android版:https://play.google.com/store/apps/details?id=com.example.game";
		string imageUrl = Application.persistentDataPath + "/screenShot.png";
		// Posting happens only on Android and iOS. The reward check still runs on other platforms.
		if ( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ) {
			SocialConnector.PostMessage( SocialConnector.ServiceType.Twitter, message, url, imageUrl);
		}
		// After 5 s, a bomb is granted only if the tweet reward is off cooldown and there is room.
		// acceptTwWait then becomes 1, which starts the cooldown.
		yield return new WaitForSeconds ( 5 );
		if (acceptTwWait == 0 && bombNum < bombMaxNum) {	//ツイート経過時間が0かつ所持数に余裕がある場合、所持数プラス
			BombNumPlus ();
			acceptTwWait = 1;
			mg.DataSave ();
			mg.MessageWindowOpen("つぶやきサンキュ！\n七星剣を１本！\n貰ったよ～♪");
			MoneyTextRefresh ();
		}
		tweetFlag = false;
	}

	public void MaioAdWindowOpen () {	//マイオ広告報酬開始画面起動
		if (fadeFlag) {
			return;
		}
		// The offer window opens only when the video reward is off cooldown.
		if (acceptWait == 0 ) {
			maioPlayWin.SetActive (true);
			maioTxt.text = "動画を最後まで見ると\n" + maioAdPoint + "個の宝珠を\nプレゼントだよ～♪";
		}
	}

	public void MaioAdWindowClose () {	//マイオ広告報酬開始画面を閉じる
		maioPlayWin.SetActive (false);
	}

	public void TwitterWindowOpen () {
		if (fadeFlag) {
			return;
		}
		if (tweetFlag) {
			return;
		}
		twitterWinObj.SetActive (true);
		// The prompt text depends on the reward being available and on there being room for
		// another bomb.
		if (acceptTwWait == 0) {
			if(bombNum < bombMaxNum){
				twMesTxt.text = "今なら七星剣貰えるってさ\nつぶやいちゃう？";
			}else{
				twMesTxt.text = "今は七星剣がいっぱいで\n貰えないけど…\nつぶやいちゃう？";
			}
		} else {
			twMesTxt.text = "よかったら、あたしと…\nつぶやいちゃう？";
		}
	}

	public void TwitterWindowClose () {
		twitterWinObj.SetActive (false);
	}

	public void MessageWindowOpen( string mes ) {
		messWinObj.SetActive (true);
		mesComTxt.text = mes;
	}

	public void MessageWindowClose () {
		messWinObj.SetActive (false);
	}

	public void DateTimeFormat () {	//アプリ開始時に終了時刻を読み込み、経過時間を算出
		dateTimeAppStart = DateTime.Now.Ticks;
		// The tick count is 100 ns units, so dividing by 10,000,000 gives seconds. With no saved
		// quit time the default is now, so the gap is 0.
		string dateTimeData = PlayerPrefs.GetString ("datetimeappquit", dateTimeAppStart.ToString ());
		dateTimeAppQuit = Convert.ToInt64 (dateTimeData);
		dateTimeAppDiffe = (dateTimeAppStart - dateTimeAppQuit) / (10000000);
		AcceptTimeCount ();
	}

	public void DateTimeFormatActive ( long timer ) {	//アプリ経過時の時間差を算出
		dateTimeAppDiffe = timer;
		AcceptTimeCount ();
	}

	private void AcceptTimeCount () {	//広告視聴で貰える報酬の経過時間を考慮して制御
		if (acceptWait == 1) {	//宝珠報酬の待機状態時は経過時間を減算しテキスト更新
			// Shows minutes and seconds, so 125 s left reads as 2 and 5.
			acceptTime = acceptTime - (int)dateTimeAppDiffe;
			maioComTxt.text = "あと" + acceptTime / 60 + "分" + acceptTime % 60 + "で視聴可能！";
		}else {
			maioComTxt.text = "今なら宝珠を\nプレゼント♪";
		}
		// When the countdown runs out, the reward becomes available again and the timer refills to
		// maioAdTime.
		if (acceptTime <= 0) {	//宝珠報酬の通知待機時間が過ぎたら報酬起動可能に
			acceptWait = 0;
			acceptTime = maioAdTime;
		}
		if (acceptTwWait == 1) {	//七星剣報酬の待機状態時は経過時間を減算しテキスト更新
			acceptTwTime = acceptTwTime - (int)dateTimeAppDiffe;
			// Splits the remaining seconds into hours, minutes and seconds. For example, 3725
			// gives 1, 2 and 5.
			twComTxt.text = "" + acceptTwTime / 3600 + "時" + (acceptTwTime % 3600) / 60 + "分" + acceptTwTime % 60 + "後に\nツイートで七星剣プレゼント♪";
		}else {
			twComTxt.text = "ツイートすると\n七星剣をプレゼント♪";
		}
		if (acceptTwTime <= 0) {
			acceptTwWait = 0;
			acceptTwTime = twitterAdTime;
		}
	}

	public void OnApplicationPause( bool pauseStatus ) {
		// At the title screen nothing is saved or recounted, matching Update, which also skips the
		// title.
		if (sceneId == 0) {
			return;
		}
		if (pauseStatus) {
			DataSave ();
			TimeDataSave ();
		} else {
			// On resume, the time spent paused is subtracted from both cooldowns.
			DateTimeFormat ();
		}
	}

	public void OnApplicationQuit () {
		DataSave ();
		TimeDataSave ();
	}
}
