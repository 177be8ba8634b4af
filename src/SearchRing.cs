/*
 * Passes an enemy hit from this ring to its owner's Bullet, setting contactObj and searchFlag,
 * then deactivates itself.
 */
using UnityEngine;

public class SearchRing : MonoBehaviour {

	//外部参照
	public GameObject myBltObj; //弾の持ち主（魔法陣なら武器）

	//他に当たった時の処理
	void OnCollisionEnter2D(Collision2D col) {
		OnColEnterAction (col.gameObject);
	}

	void OnTriggerEnter2D(Collider2D col) {
		OnColEnterAction(col.gameObject);
	}

	/// <summary>
	/// Both collision and trigger entries land here; only objects tagged Enemy, with myBltObj set,
	/// have any effect.
	/// </summary>
	void OnColEnterAction(GameObject colObj){

		//敵に当たった時
		if( colObj.transform.tag == "Enemy"){

			//自身の弾へ当たり判定を伝える
			if(myBltObj != null){

				//Bulletクラスの取得
				Bullet b  = myBltObj.GetComponent<Bullet>();

				//接触相手は、当たり判定を取ったオブジェクトに変更
				b.contactObj = colObj;

				//スキャンフラグをオンに
				b.searchFlag = true;

				// An inactive object gets no further enter callbacks until it is reactivated.
				gameObject.SetActive(false);

			}

		}

	}

}
