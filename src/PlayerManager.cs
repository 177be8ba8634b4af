using UnityEngine;

/// <summary>
/// The player's touch on the field: while it is held during a battle, the weapon in hand fires at the
/// touched point as fast as its fire rate allows.
/// </summary>
public class PlayerManager : MonoBehaviour {

	public static PlayerManager plMg;

	public Vector2 attackerPos;	//アタッカーの位置(弾の発射元)
	public Vector2 tapPoint;	//タップした位置(弾の向かう先)

	void Awake () {
		plMg = this;
	}

	void Update () {
		BattleManager bm = BattleManager.btlMg;
		//戦闘中で一時停止していない時だけ
		if ( !bm.gamePlayFlag || Time.timeScale == 0 ) {
			return;
		}
		if ( Input.GetMouseButton (0) ) {
			attackerPos = Attacker.atkMg.transform.position;
			tapPoint = Camera.main.ScreenToWorldPoint ( Input.mousePosition );
			//発射間隔が空いていて残弾があれば撃つ
			if ( bm.frCount[bm.wpIdNow] == 0 && bm.bltZandan[bm.wpIdNow] > 0 ) {
				bm.BulletShoot ();
			}
		}
	}
}
