/*
 * Static battle helpers that damage enemies, retire them with rewards and a death animation, and
 * convert between angles and vectors. AtkEnemyDmgCount calls UnitRetire when HP reaches zero.
 * UnitRetire updates counters on the BattleManager and Manager singletons and may start the result
 * screen.
 */
using UnityEngine;

public class BattleCommon : MonoBehaviour {

	public static void AtkEnemyDmgCount ( Enemy targetEn, int atkPow ) {
		targetEn.enemyHp -= atkPow;

		targetEn.DamageTextSet ( atkPow, false, targetEn.gameObject );

		// Integer division: with enemyHpMax 10 the threshold is 2. The accessory is unparented and
		// falls under physics.
		if ( targetEn.enemyHp <= ( targetEn.enemyHpMax / 4 ) && targetEn.accObj != null ) {
			GameObject accBeansObj = targetEn.accObj;
			accBeansObj.transform.parent = null;
			accBeansObj.GetComponent<Rigidbody2D> ().isKinematic = false;
			Destroy ( accBeansObj, 0.75f );
		}

		// 体力が無くなったら退場
		if ( targetEn.enemyHp <= 0 ) {
			UnitRetire ( targetEn, targetEn.gameObject );
		}
	}

	public static void UnitRetire ( Enemy targetEn, GameObject targetObj ) {
		// Tutorial kills give no money.
		if ( BattleManager.btlMg.tutoOnFlag )	targetEn.dropMoney = 0;

		BattleManager.btlMg.addMoney += targetEn.dropMoney;
		BattleManager.btlMg.AddMoneyText ();

		BattleManager.btlMg.addDropMoney += targetEn.dropMoney;

		BattleManager.btlMg.huntEnNum ++;
		BattleManager.btlMg.EnemyNumText ();
		Manager.mg.enemyBustNum++;

		// Caps the kill counter at moneyPtMax.
		if ( Manager.mg.enemyBustNum > Manager.mg.moneyPtMax ) {
			Manager.mg.enemyBustNum = Manager.mg.moneyPtMax;
		}

		// 討伐目標クリア
		if ( BattleManager.btlMg.huntClearNum <= BattleManager.btlMg.huntEnNum &&
			BattleManager.btlMg.gamePlayFlag &&
			BattleManager.btlMg.gameMode == (int)SearchDatabase.mode.StageMode ) {
			BattleManager.btlMg.winFlag = true;
			ResultManager.rsltMg.ResultStart ();
		}

		// The retagged object can be told apart from enemies that are still alive.
		targetObj.tag = "Dead";

		Destroy (targetEn.shadowObj);

		// Reversing the speed sends the dying enemy back the way it came.
		targetEn.moveXspeed = -targetEn.moveXspeed;  

		iTween.RotateTo(
			targetObj,
			iTween.Hash(
				"z", -45f,
				"time", 1f,
				"easetype", iTween.EaseType.easeOutQuad
			)
		); 

		Rigidbody2D rigBody = targetObj.GetComponent<Rigidbody2D>();
		// Gravity makes the body drop while it rotates.
		rigBody.gravityScale = 3f;

		SoundManager.smg.SEPlay ( Random.Range ( 14, 17 ), 1f );
	}

	// 角度取得
	public static float GetAim( Vector2 p1, Vector2 p2 ){
		float myX = p2.x - p1.x;
		float myY = p2.y - p1.y;
		// Atan2 gives -π to π, so the result runs from -180 to 180. For example, p1 (0,0) and p2
		// (0,1) give 90.
		float rad = Mathf.Atan2(myY, myX);
		float myDeg = (rad * Mathf.Rad2Deg); 
		return myDeg;
	}

	//角度から位置vector2作成
	public static Vector2 SetVelocity(float direction, float speed){
		Vector2 force;
		// With direction 90 and speed 2, the result is about (0, 2).
		force.x = Mathf.Cos(Mathf.Deg2Rad * direction) * speed ;
		force.y = Mathf.Sin(Mathf.Deg2Rad * direction) * speed;
		return force;
	}
}
