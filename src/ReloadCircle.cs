using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Row of bullet icons for the weapon in hand: one per round of its magazine, dimmed once fired.
/// </summary>
public class ReloadCircle : MonoBehaviour {

	public static ReloadCircle relMg;

	public GameObject bltIconObj;	//弾アイコン(プレハブ)
	public float iconSpace;			//アイコンの間隔

	private List<Image> bltIcon = new List<Image> ();

	void Awake () {
		relMg = this;
	}

	//装備中の武器の総弾数だけアイコンを並べる
	public void BulletObjInit () {
		int max = BattleManager.btlMg.bltMaxNum[BattleManager.btlMg.wpIdNow];
		while ( bltIcon.Count < max ) {
			GameObject obj = Instantiate ( bltIconObj ) as GameObject;
			obj.transform.SetParent ( transform, false );
			obj.transform.position = new Vector2 ( transform.position.x + bltIcon.Count * iconSpace, transform.position.y );
			bltIcon.Add ( obj.GetComponent<Image> () );
		}
		for ( int i = 0; i < bltIcon.Count; i++ ) {
			bltIcon[i].gameObject.SetActive ( i < max );
		}
		BulletObjRefresh ();
	}

	//残弾の数だけ明るく
	public void BulletObjRefresh () {
		IconSet ( BattleManager.btlMg.bltZandan[BattleManager.btlMg.wpIdNow] );
	}

	//どの武器のリロード後も手持ちの武器の残弾で更新
	public void BulletObjRefreshAll () {
		BulletObjRefresh ();
	}

	void IconSet ( int num ) {
		for ( int i = 0; i < bltIcon.Count; i++ ) {
			bltIcon[i].color = i < num ? new Color ( 1f, 1f, 1f ) : new Color ( 0.3f, 0.3f, 0.3f, 0.5f );
		}
	}
}
