using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Shop screen controller reached through the static spMg.
/// </summary>
public class ShopManager : MonoBehaviour {

	
	//ShopManager インスタンス
	public static ShopManager spMg;
	
	//内部変数
	public int cateNum;		//カテゴリ番号
	public int selWpId;		//武器パネルの番号
	/// <summary>
	/// wpPrice is shared by the weapon panel and the base panel; whichever panel opened last sets
	/// it.
	/// </summary>
	private int atknum;		//攻撃力
	private int wpPrice;	//武器の金額
	private int wpDataNum;	//武器リストの番号
	private int bsDataNum;	//ベース強化リストの番号
	private int shopId;  //ショップＩＤ
	

	//外部参照
	//ドロップ用参照
	public GameObject wpIconObj;	//武器アイコン
	public GameObject wpPnlObj;		//武器パネル
	public GameObject thumImgObj;	//武器サムネ
	public GameObject bsIconObj;	//ベース強化アイコン
	public GameObject bsPnlObj;		//ベース強化パネル
	public GameObject bsThumImgObj;	//ベース強化サムネ
	public GameObject bsMoneyIcon;	//ベース強化　お金アイコン
	public GameObject moIconObj;	//マネーアイコン



	public GameObject flashObj;
	public GameObject lvupObj;
	public GameObject purThumObj; //パネル購入処理　サムネイル
	public GameObject lockShopObj;//ショップ　ロック画面
	/// <summary>
	/// One lock icon per weapon tier; ShopWeaponLockCheck uses the first four.
	/// </summary>
	public GameObject[] lockShopIconObj;
	public GameObject shopMesWinObj; //ショップ　メッセージウィンドウ
	public GameObject ruleWinObj; //ルール説明　ウィンドウ

	//ボタンのロック
	public bool btnLockFlag;

	//パネル閉じるの禁止
	public bool wpplLockFlag;

	//武器テキスト関連
	public Text lvText;
	public Text comText;
	public Text stText;
	public Text nameText;

	//ベース強化テキスト関連
	public Text bsNumText;	//ベース所持数
	public Text bsComText;	//ベース説明文
	public Text bsNameText;	//ベース説明文

	//Hpテキスト
	public Text atknumText;
	public Text	priceText;

	public Text bsPriceText;

	//パネル購入用参照
	//テキスト参照
	//名前
	public Text[] purPriceText;
	public Text[] purNameText;


	//ショップ　メッセージウィンドウ　テキスト用参照
	public Text shopMesText;

	//お金アイコン
	public Sprite[] moneyIconSp;

	//画像用参照
	private Image thumImg;
	private Image bsThumImg;
	private Image bsMoneyImg;



	//カード情報　中身
	public Entity_shoplist shopList;
	

	void Awake () {
		spMg = this;
	}


	//カテゴリ切り替え
	public void CateChange(int num){

		//フェード中は動作しない
		if(Manager.mg.fadeFlag == true){
			return;
		}
		
		//パネル操作中は動かせない
		if(wpplLockFlag == true){
			return;
		}
		
		
		//カテゴリ番号を変更
		SoundManager.smg.SEPlay(1,1);
		cateNum = num;
		
		
		//表示切り替え
		switch(cateNum){

		//武器開始
		case 0:

			//武器
			wpIconObj.SetActive(true);
			wpPnlObj.SetActive(false);

			//ベース強化
			bsIconObj.SetActive(false);
			bsPnlObj.SetActive(false);

			//お金
			moIconObj.SetActive(false);

			break;
			//武器終わり

			//ベース強化
		case 1:

			//武器
			wpIconObj.SetActive(false);
			wpPnlObj.SetActive(false);

			//ベース強化
			bsIconObj.SetActive(true);
			bsPnlObj.SetActive(false);

			//お金
			moIconObj.SetActive(false);
			
			break;
			//終わり



			//お金
		case 2:
			
			//武器
			wpIconObj.SetActive(false);
			wpPnlObj.SetActive(false);
			
			//ベース強化
			bsIconObj.SetActive(false);
			bsPnlObj.SetActive(false);
			
			//お金
			moIconObj.SetActive(true);
			
			break;
			//終わり



		}
		
		//処理終わり　ロックをオフに
		btnLockFlag = false;
		// Switching category closes the panels, so both locks are released here as well.
		wpplLockFlag = false;

	}




	//スキルパネル　オープン
	public void WpLvUpWinOpen(int wpId){
		
		//フェード中は動作しない
		if(Manager.mg.fadeFlag == true){
			return;
		}
		
		//ロック中は動かさない
		if(btnLockFlag == true){
			return;
		}
		
		//パネル操作中は動かせない
		if(wpplLockFlag == true){
			return;
		}
		
		//効果音再生
		SoundManager.smg.SEPlay(1,1);

		//ロックフラグを立てる
		btnLockFlag = true;

		//武器ＩＤを代入しておく
		selWpId = wpId;

		//パネルオープン
		wpPnlObj.SetActive(true);


		//強化スキルによって、追加説明文変更
		if(thumImg == null){
			thumImg = thumImgObj.GetComponent<Image>();
		}


		//ステータスデータ　取得
		int slv = BattleManager.btlMg.weaponLv[selWpId];
		// selWpId is used as an index into both weaponLv and the shop sheet, so the shop rows for
		// weapons must be in weapon ID order from 0.
		string img = shopList.sheets[0].list[selWpId].Img;
		thumImg.sprite = Resources.Load("Images/" + img, typeof(Sprite)) as Sprite;
		lvText.text = "Lv." + slv;
		comText.text = shopList.sheets[0].list[selWpId].Txt;
		nameText.text = shopList.sheets[0].list[selWpId].Name;


		//スキルデータ検索
		for(int i = 0; i < Manager.mg.weaponList.sheets[0].list.Count; i++){
			
			// Finds the weapon row for this ID at its current level. If none matches, wpDataNum
			// and wpPrice keep their old values.
			if(Manager.mg.weaponList.sheets[0].list[i].ID == selWpId && Manager.mg.weaponList.sheets[0].list[i].Lv == slv){
				
				//武器リストナンバーを上増ししておく
				wpDataNum = i;
				
				//テキストを変更
				WpDataTextRefresh(wpDataNum);
				
				//ループ終了
				break;
				
			}
			
		}
		
	}



	//スキルパネル　クローズ
	public void WpLvUpWinClose(){
		
		//パネル操作中は動かせない
		if(wpplLockFlag == true){
			return;
		}
		
		//効果音再生
		SoundManager.smg.SEPlay(1,1);
		
		//パネルクローズ
		wpPnlObj.SetActive(false);
		
		//ロックフラグを下ろす
		btnLockFlag = false;
		
	}
	



	//武器レベルアップ開始
	public void WeaponLvUpStart(){
		
		//フェード中は動作しない
		if(Manager.mg.fadeFlag == true){
			return;
		}
		
		//パネル操作中は動かせない
		if(wpplLockFlag == true){
			return;
		}
		

		//最大レベルの場合そのまま処理終了
		if(wpPrice == 0){
			// A price of 0 in the weapon data marks the top level.
			ShopMesWindowOpen("もう最高レベルだヨン！");
			return;

		}
		//10,20以上、ボスクリアしていない場合は、制限をかける(とりあえず二つだけ)
		for(int i=0 ; i < 2 ; i++){
		
			// Caps by difficulty clear record: below 40 on difficulty 1, level 10 is the cap;
			// below 40 on difficulty 2, level 20 is.
			if(Manager.mg.totalStageClearNum[i] < 40 && BattleManager.btlMg.weaponLv[selWpId] >= (10 + (i * 10) )){

				ShopMesWindowOpen("今の進行度では最高レベルだヨン！");
				return;
			}
		}

		//武器の値段より、自身の持つお金が低い場合は何もしない
		if(wpPrice > Manager.mg.moneyPt){

			ShopMesWindowOpen("お金が足りないヨン！");
			return;

		}
		

		//ロック
		wpplLockFlag = true;
		
		
		//武器レベルアップ コルーチン開始
		StartCoroutine( WeaponLvUp() );


		//効果音再生
		SoundManager.smg.SEPlay(2,1.0f);


	}
	
	
	
	//武器レベルアップ
	IEnumerator WeaponLvUp(){
		
		//フェードイン
		float tweenTime = 1.0f; //演出アニメ時間
		float halfTime = tweenTime * 0.5f; //半分の時間
		
		//クリアアップ演出
		
		//閃光
		GameObject flObj = Instantiate(flashObj) as GameObject;
		// The flash object destroys itself after half the animation time, so repeated buys leave
		// no leftover objects.
		Destroy(flObj,halfTime);
		iTween.MoveTo(flObj, iTween.Hash("y", 20.0f, "time", halfTime, "easetype", iTween.EaseType.linear));			
		
		
		//クリアアップ
		iTween.ScaleTo(lvupObj, iTween.Hash("y", 2.0f, "time", halfTime, "easetype", iTween.EaseType.easeOutElastic));
		
		//所持金から支払い
		Manager.mg.moneyPt -= wpPrice;
		
		//テキストを変更
		Manager.mg.MoneyTextRefresh();


		//データベースのレベルを一つ上　増や傷	
		BattleManager.btlMg.weaponLv[selWpId]++;

		//リストナンバーを上増ししておく
		wpDataNum ++;
		
		
		//0.5秒に１回ずつ
		yield return new WaitForSeconds(halfTime);
		
		//クリアアップ消失
		iTween.ScaleTo(lvupObj, iTween.Hash("y", 0.0f, "time", halfTime, "easetype", iTween.EaseType.linear));
		
		
		//0.5秒に１回ずつ
		yield return new WaitForSeconds(halfTime);
		

		//テキストを変更
		WpDataTextRefresh(wpDataNum);
		

		//データをセーブしておく
		Manager.mg.DataSave();
		
		//ロック解除
		wpplLockFlag = false;
		
	}
	
	
	//スキルデータ変更用
	public void  WpDataTextRefresh(int dnum){

		//武器データを取得
		Entity_weaponlist.Param list = Manager.mg.weaponList.sheets[0].list[dnum];


		//攻撃力
		atknum = list.Atk;

		//武器値段
		wpPrice = list.Price;
		// Prepending an empty string turns the int into text.
		priceText.text = string.Empty + wpPrice; 

		//Lvと威力
		lvText.text = ("Lv." + list.Lv );
		atknumText.text =("攻撃力 " +  atknum );				
		
		
	}


	//ショップウィンドウ　オープン
	public void  BsWinOpen(int num){
		
		//フェード中は動作しない
		if(Manager.mg.fadeFlag == true){
			return;
		}
		
		//ロック中は動かさない
		if(btnLockFlag == true){
			return;
		}
		
		//パネル操作中は動かせない
		if(wpplLockFlag == true){
			return;
		}
		
		//ロックフラグを立てる
		btnLockFlag = true;

		//ベース強化ＩＤを代入
		shopId = num;
		
		//パネルオープン
		bsPnlObj.SetActive(true);
		

		//お金相違対応
		if(bsMoneyImg == null){
			// Image components are looked up once and kept for later panel opens.
			bsMoneyImg = bsMoneyIcon.GetComponent<Image>();
		}
		
		
		//強化スキルによって、追加説明文変更
		if(bsThumImg == null){
			bsThumImg = bsThumImgObj.GetComponent<Image>();
		}
		
		

		//スキルデータ検索
		for (int i=0; i < shopList.sheets[0].list.Count; i ++){

			// Shop IDs map to row indexes; if no row matches, bsDataNum keeps the previous panel's
			// value.
			if(shopId == shopList.sheets[0].list[i].ID  ){

				bsDataNum = i;
				break;
			}

		}



		//スキル内容によって、画像などを可変させる
		wpPrice = shopList.sheets[0].list[bsDataNum].Price;	

		//値段はショップIDによって、指定していく
		switch(shopId){
			
		//基地HP強化
		case 1000:
			
			//お金量
			bsMoneyImg.sprite = moneyIconSp[0];
			
			//テキストを変更
			BaseHpTextRefresh();

			//値段を上昇率によって変動させておく
			wpPrice += BattleManager.btlMg.playerBaseHpMax * 8;
			
			break;


		//基地ボム強化
		case 1001:
			
			//お金量
			bsMoneyImg.sprite = moneyIconSp[1];
			
			//テキストを変更
			BombTextRefresh();
			
			break;


		//基地コイン強化
		case 1002:
			
			//コイン量
			bsMoneyImg.sprite = moneyIconSp[1];
			
			//コイン枚数
			BaseCoinTextRefresh();
			
			break;


		//ヨン追加
		case 1003:
			
			//コイン量
			bsMoneyImg.sprite = moneyIconSp[1];
			
			//テキストを変更
			BaseYonNumTextRefresh();
			
			break;


		//ヨン強化
		case 1004:
			
			//お金量
			bsMoneyImg.sprite = moneyIconSp[0];
			
			//テキストを変更
			BaseYonHpTextRefresh();
			
			//値段を上昇率によって変動させておく
			wpPrice += Manager.mg.yonMaxHpNum * 6;
			
			break;


		
		}

	    //テキスト取得	
		string img = shopList.sheets[0].list[bsDataNum].Img;
		bsThumImg.sprite = Resources.Load("Images/" + img, typeof(Sprite)) as Sprite;
		bsComText.text = shopList.sheets[0].list[bsDataNum].Txt;
		bsNameText.text = shopList.sheets[0].list[bsDataNum].Name;		
		
		bsPriceText.text = string.Empty + wpPrice; 	


		// 効果音
		SoundManager.smg.SEPlay(1,1);
		
	}



	
	// ショップウィンドウ　クローズ
	public void BsWinClose(){
		
		//フェード中は動作しない
		if(Manager.mg.fadeFlag == true){
			return;
		}
		
		
		//パネル操作中は動かせない
		if(wpplLockFlag == true){
			return;
		}
		
		// 効果音
		SoundManager.smg.SEPlay(1,1);

		
		//パネルクローズ
		bsPnlObj.SetActive(false);
		
		//ロックフラグを下ろす
		btnLockFlag = false;
		
	}
	
	
	

		// ショップボムバイスタート
	public void BsBombBuyStart(){
		
		//フェード中は動作しない
		if(Manager.mg.fadeFlag == true){
			return;
		}
		
		//パネル操作中は動かせない
		if(wpplLockFlag == true){
			return;
		}


		//制限を設けておく
		switch(shopId){
			
			//基地強化
		case 1000:
			
			//上増分に達した場合や最大エネルギー以上になる場合は強化できない
			if( (BattleManager.btlMg.playerBaseHpMax >= BattleManager.btlMg.playerBaseUpMax )  ){
				ShopMesWindowOpen("もう限界まで強化してるヨン");
				return;
			}	
			
			//武器の値段より、自身の持つお金が低い場合は何もしない
			if(wpPrice > Manager.mg.moneyPt){

				ShopMesWindowOpen("お金が足りないヨン！");
				return;
				
			}
			
			
			break;
			
		
		//ボム武器購入
		case 1001:
			
			//最大分になる場合は何もしない
			if(Manager.mg.bombNum >= Manager.mg.bombMaxNum){
				ShopMesWindowOpen("これ以上持てないヨン！");
				return;
			}
			
			//武器の値段より、自身の持つお金が低い場合は何もしない
			if(wpPrice > Manager.mg.purchasePt){				
				ShopMesWindowOpen("お金が足りないヨン！");
				return;
				
			}
			
			break;

		//コイン獲得量増加
		case 1002:
			
			//所持金が最大の場合は何もしない
			if(Manager.mg.moneyPt >= Manager.mg.moneyPtMax){
				ShopMesWindowOpen("これ以上持てないヨン！");
				return;
			}
			
			//武器の値段より、自身の持つお金が低い場合は何もしない
			if(wpPrice > Manager.mg.purchasePt){				
				ShopMesWindowOpen("お金が足りないヨン！");
				return;
				
			}
			
			break;


		//ヨン追加
		case 1003:


			//上増分に達した場合は強化できない
			if( Manager.mg.yonNum >= Manager.mg.yonMaxNum )  {
				ShopMesWindowOpen("これ以上持てないヨン！");
				return;
			}
			
			//武器の値段より、自身の持つお金が低い場合は何もしない
			if(wpPrice > Manager.mg.purchasePt){
				
				ShopMesWindowOpen("お金が足りないヨン！");
				return;
				
			}
			
			
			break;
	
		//ヨン体力強化
		case 1004:
			
			//上増分に達した場合は強化できない
			if( ( Manager.mg.yonMaxHpNum >= Manager.mg.yonMaxHpUpNum )  ){
				ShopMesWindowOpen("もう限界まで強くなったヨヨン♪");
				return;
			}	
			
			//武器の値段より、自身の持つお金が低い場合は何もしない
			if(wpPrice > Manager.mg.moneyPt){
				
				ShopMesWindowOpen("お金が足りないヨン！");
				return;
				
			}
			
			
			break;
		
		//それ以外は動かさない！
		default:
			// Unknown shop IDs start no purchase and leave the lock unset.
			return;

		}

		//ロック
		wpplLockFlag = true;
		
		
		//購入処理 コルーチン開始
		StartCoroutine( BsBombBuy() );
		
		
		//効果音再生
		SoundManager.smg.SEPlay(1,1.0f);
		
		
	}
	
	
	
	//ベース強化購入
	IEnumerator BsBombBuy(){
		
		//効果音再生
		SoundManager.smg.SEPlay(2,1.0f);
		
		//フェードイン
		float tweenTime = 1.0f; //演出アニメ時間
		float halfTime = tweenTime * 0.5f; //半分の時間
		
		//閃光
		GameObject flObj = Instantiate(flashObj) as GameObject;
		Destroy(flObj,halfTime);
		iTween.MoveTo(flObj, iTween.Hash("y", 20.0f, "time", halfTime, "easetype", iTween.EaseType.linear));			
		
		//強化スキルの種類によって可変させる
		switch(shopId){
			
			//基地強化
		case 1000:
			
			//武器分の値段お支払い
			Manager.mg.moneyPt -= wpPrice;
			
			//テキストを変更
			Manager.mg.MoneyTextRefresh();
			
			//基地HP増加量
			//上増100%分まで加算可能
			
			int baseupnum = BattleManager.btlMg.playerBaseUpMax / 100; 	//一回の増加数　上限の1%
			
			BattleManager.btlMg.playerBaseHpMax += baseupnum; //基地HP最大値を加算
			
			
			//データをセーブしておく　バトル用なので
			Manager.mg.DataSave();
			
			
			//1秒に１回ずつ
			yield return new WaitForSeconds(1.0f);
			
			
			//テキストを変更
			BaseHpTextRefresh();

			//値段再設定
			wpPrice = shopList.sheets[0].list[bsDataNum].Price;
			// Recomputed from the new max HP so the next purchase costs more.
			wpPrice += BattleManager.btlMg.playerBaseHpMax * 8;

			bsPriceText.text = string.Empty + wpPrice; 	
			
			
			break;
			
			
		//ボムキャラ獲得
		case 1001:

			//武器分の値段お支払い
			Manager.mg.purchasePt -= wpPrice;
			
			//ボムキャラ獲得
			Manager.mg.BombNumPlus();
			
			//データをセーブしておく
			Manager.mg.DataSave();
					
			//テキストを変更
			Manager.mg.MoneyTextRefresh();
			
			//1秒に１回ずつ
			yield return new WaitForSeconds(1.0f);
			
			
			//テキストを変更
			BombTextRefresh();
			

			break;
			

		//コイン購入
		case 1002:

			//武器分の値段お支払い
			Manager.mg.purchasePt -= wpPrice;
			
			//テキストを変更
			Manager.mg.MoneyTextRefresh();
			
			//コインを追加
			Manager.mg.MoneyPlus(40000);
			
			//データをセーブしておく
			Manager.mg.DataSave();
			
			//1秒に１回ずつ
			yield return new WaitForSeconds(1.0f);
			
			//テキストを変更
			BaseCoinTextRefresh();
			Manager.mg.MoneyTextRefresh();

			
			break;


		//ヨン獲得
		case 1003:
			
			//武器分の値段お支払い
			Manager.mg.purchasePt -= wpPrice;
			
			//テキストを変更
			Manager.mg.MoneyTextRefresh();
			
			//ヨン獲得
			Manager.mg.yonNum ++;
			
			//データをセーブしておく
			Manager.mg.DataSave();

			//1秒に１回ずつ
			yield return new WaitForSeconds(1.0f);
			
			//テキストを変更
			BaseYonNumTextRefresh();
			
			break;
		
		//ヨン体力強化
		case 1004:
			
			//武器分の値段お支払い
			Manager.mg.moneyPt -= wpPrice;
			
			//テキストを変更
			Manager.mg.MoneyTextRefresh();
			
			//ヨン体力弾数増えすぎ　回復率計算が億になるので、上限は最大数の１パーセント
			int yonupnum = Manager.mg.yonMaxHpUpNum / 100; 	//一回の増加数　上限の1%
			
			Manager.mg.yonMaxHpNum += yonupnum; //ヨン体力最大値を加算
			
			
			//データをセーブしておく　バトル用なので
			Manager.mg.DataSave();
			
			
			//1秒に１回ずつ
			yield return new WaitForSeconds(1.0f);
			
			
			//テキストを変更
			BaseYonHpTextRefresh();

			//値段再設定
			wpPrice = shopList.sheets[0].list[bsDataNum].Price;
			wpPrice += Manager.mg.yonMaxHpNum * 6;

			bsPriceText.text = string.Empty + wpPrice; 	
			

			break;

	}
		
		
		
		//ロック解除
		wpplLockFlag = false;
		
	}





	//武器　ロック画面チェック
	public void ShopWeaponLockCheck(){

		//ロックオブジェクト表示
		lockShopObj.SetActive(true);

		//一致するものがあるかチェックしてロックを外す
		//5ステージ以上　1番目の武器
		for(int i=0 ; i < 4 ; i++){

			//アイコンのロックを表示しておく
			lockShopIconObj[i].SetActive(true);

			//ステージクリア数を超していいる場合は解除
			if( Manager.mg.totalStageClearNum[0] >= (5 + (i * 10 )) ){

				//表示しているロックを非表示へ
				lockShopIconObj[i].SetActive(false);

			}

		}


	}





	//ボムテキスト更新
	public void BombTextRefresh(){


		//現在の所持数
		int num = Manager.mg.bombNum;

		//最大数
		int numMax = Manager.mg.bombMaxNum;

		//表示更新
		bsNumText.text = string.Empty + num + "/" + numMax; 	



	}



	//HP所持数用テキスト更新
	public void BaseHpTextRefresh(){


		//基地HP強化
		//現在の所持数
		int num = BattleManager.btlMg.playerBaseHpMax;

		//表示更新
		bsNumText.text = string.Empty + num + "/" + BattleManager.btlMg.playerBaseUpMax; 		
		
	}




	//コイン所持数用テキスト更新
	public void BaseCoinTextRefresh(){
		
		
		//基地コイン強化
		//現在の所持数
		int num = Manager.mg.moneyPt;
		
		//表示更新
		bsNumText.text = string.Empty + num + "枚";
		
	}


	//ヨン所持数用テキスト更新
	public void BaseYonNumTextRefresh(){
		
		
		//ヨン追加
		//現在の所持数
		int num = Manager.mg.yonNum;
		
		//表示更新
		bsNumText.text = string.Empty + num + "/" + Manager.mg.yonMaxNum;
		
	}



	//ヨンHP所持数用テキスト更新
	public void BaseYonHpTextRefresh(){


		//ヨン体力強化
		//現在の所持数
		int num = Manager.mg.yonMaxHpNum;

		//表示更新
		bsNumText.text = string.Empty + num + "/" + Manager.mg.yonMaxHpUpNum; 		
		
	}



	//ショップ　メッセージウィンドウ　オープン
	public void ShopMesWindowOpen(string mes){

		//オブジェクト有効化
		shopMesWinObj.SetActive(true);

		//テキスト切り替え
		shopMesText.text = mes;

	}


	//ショップ　メッセージウィンドウ　クローズ
	public void ShopMesWindowClose(){
		
		//オブジェクト非アクティブ
		shopMesWinObj.SetActive(false);		
		
	}

	


	//ルールウィンドウ　オープン
	public void RuleWindowOpen(){
		
		//オブジェクト有効化
		ruleWinObj.SetActive(true);
		
	}
	
	
	//ルールウィンドウ　クローズ
	public void RuleWindowClose(){
		
		//オブジェクト非アクティブ
		ruleWinObj.SetActive(false);		
		
	}


}
