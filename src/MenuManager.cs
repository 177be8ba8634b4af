using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Menu screen: stage buttons, difficulty and endless mode locks, the yon item switch and the status panel.
/// </summary>
public class MenuManager : MonoBehaviour {

	public static MenuManager mnMg;

	public GameObject lockDifObj;		//難易度ロックの親
	public GameObject[] lockDifIconObj;	//難易度2から順のロックアイコン
	public GameObject suvLockObj;		//エンドレスモードのロック
	public BgScroll bgScr;				//背景スクロール
	public GameObject stageBtnObj;		//ステージボタン(プレハブ)
	public GameObject stageBtnParentObj;	//ステージボタンの親
	public float stageBtnSpace;			//ステージボタンの間隔
	public GameObject statusPanelObj;	//ステータスパネル

	public Text yonNumText;			//ヨン所持数
	public Text yonOnOffText;		//ヨン使用のオンオフ
	public Text stageNumText;		//クリアステージ数
	public Text waveMaxNumText;		//エンドレス最高ウェーブ
	public Text statusText;			//ステータス

	private List<GameObject> stageBtn = new List<GameObject> ();

	void Awake () {
		mnMg = this;
	}

	public void BgScrollStart () {
		bgScr.ScrollStart ();
	}

	public void BgScrollStop () {
		bgScr.scrFlag = false;
	}

	public void ItemYonNumTextRefresh () {
		yonNumText.text = "" + Manager.mg.yonNum + "/" + Manager.mg.yonMaxNum;
	}

	//ヨン使用の切り替え 所持数が0なら常にオフ
	public void ItemYonOnOffBtn () {
		BattleManager.btlMg.blkOnFlag = !BattleManager.btlMg.blkOnFlag && Manager.mg.yonNum > 0;
		yonOnOffText.text = BattleManager.btlMg.blkOnFlag ? "ON" : "OFF";
	}

	//選択中の難易度のクリア数
	int StageClearNum () {
		return Manager.mg.totalStageClearNum[BattleManager.btlMg.difficulty - 1];
	}

	public void StageNumTextSet () {
		stageNumText.text = "" + StageClearNum () + "/" + Manager.mg.totalStageNum;
	}

	public void WaveMaxNumTextRefresh () {
		waveMaxNumText.text = "" + BattleManager.btlMg.clearWaveMaxNum[BattleManager.btlMg.difficulty - 1];
	}

	//ステージボタンを一度だけ並べる
	public void StageBtnInst () {
		if ( stageBtn.Count > 0 ) {
			return;
		}
		for ( int i = 1; i <= Manager.mg.totalStageNum; i++ ) {
			GameObject obj = Instantiate ( stageBtnObj ) as GameObject;
			obj.transform.SetParent ( stageBtnParentObj.transform, false );
			obj.transform.position = new Vector2 ( stageBtnParentObj.transform.position.x + ( ( i - 1 ) % 10 ) * stageBtnSpace,
				stageBtnParentObj.transform.position.y - ( ( i - 1 ) / 10 ) * stageBtnSpace );
			obj.GetComponentsInChildren<Text> ()[0].text = "" + i;
			stageBtn.Add ( obj );
		}
	}

	//クリア数+1までのステージだけ開放
	public void StageOpenCheck () {
		for ( int i = 0; i < stageBtn.Count; i++ ) {
			stageBtn[i].SetActive ( i <= StageClearNum () );
		}
	}

	//前の難易度を全部クリアすると開放
	bool DiffOpen ( int dif ) {
		return dif == 1 || Manager.mg.totalStageClearNum[dif - 2] >= Manager.mg.totalStageNum;
	}

	public void DiffLockCheck () {
		for ( int i = 0; i < lockDifIconObj.Length; i++ ) {
			lockDifIconObj[i].SetActive ( !DiffOpen ( i + 2 ) );
		}
	}

	//難易度1で5ステージクリアすると開放
	bool SuvModeOpen () {
		return Manager.mg.totalStageClearNum[0] >= 5;
	}

	public void SuvModeLockCheck () {
		suvLockObj.SetActive ( !SuvModeOpen () );
	}

	public void StageSelect ( int num ) {
		if ( num < 1 || num > StageClearNum () + 1 || num > Manager.mg.totalStageNum ) {
			return;
		}
		BattleManager.btlMg.gameMode = (int)SearchDatabase.mode.StageMode;
		BattleManager.btlMg.stageNum = num;
		Manager.mg.LoadStart (20);
	}

	public void DiffSelect ( int dif ) {
		if ( dif < 1 || dif > Manager.mg.totalStageClearNum.Length || !DiffOpen ( dif ) ) {
			return;
		}
		SoundManager.smg.SEPlay (1, 1f);
		BattleManager.btlMg.difficulty = dif;
		StageNumTextSet ();
		WaveMaxNumTextRefresh ();
		StageOpenCheck ();
	}

	public void SuvModeStart () {
		if ( !SuvModeOpen () ) {
			return;
		}
		BattleManager.btlMg.gameMode = (int)SearchDatabase.mode.EndlessMode;
		Manager.mg.LoadStart (20);
	}

	//他で見られない記録を表示
	public void StatusPanelOpen () {
		statusPanelObj.SetActive (true);
		statusText.text = "基地HP " + BattleManager.btlMg.playerBaseHpMax + "\nヨンHP " + Manager.mg.yonMaxHpNum
			+ "\n武器Lv " + string.Join (" ", BattleManager.btlMg.weaponLv) + "\n撃破数 " + Manager.mg.enemyBustNum;
	}

	public void StatusPanelClose () {
		statusPanelObj.SetActive (false);
	}
}
