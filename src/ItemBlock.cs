/*
 * A breakable block with hit points. Damage counts only during play and never while a bomb is
 * active. At zero HP it plays a sound, leaves a flattening smoke effect and destroys itself. A
 * separate coroutine shakes the block for about a second after a hit.
 */
using UnityEngine;
using System.Collections;

public class ItemBlock : MonoBehaviour {

	public int blkHpMax;
	public int blkHp;
	private float blkShCount;
	private bool blkShFlag;

	public void ItemInit () {
		blkHp = blkHpMax;
	}

	public void BlockDamage( int num ){

		if (BattleManager.btlMg.gamePlayFlag) {
			if (BattleManager.btlMg.bombFlag) {
				return;
		}
		SoundManager.smg.SEPlay ( 18, 1f );
		// No clamp here, so HP can go negative. Any value of 0 or less counts as destroyed.
		blkHp -= num;

		//死亡判定
		if ( blkHp <= 0 ) {
			SoundManager.smg.SEPlay ( 17, 1f );
			float aTime = 0.2f;
			Vector2 transPos = transform.position;
			// Smoke spawns 1.5 units below the block's centre and squashes to zero height over 0.2
			// s.
			GameObject smoke = Instantiate ( BattleManager.btlMg.smokeObj, new Vector2( transPos.x, transPos.y - 1.5f ), transform.rotation ) as GameObject;
			iTween.ScaleTo ( smoke, iTween.Hash( "y", 0f, "time", aTime, "easetype", iTween.EaseType.easeOutQuad) );
			Destroy ( gameObject );
		}

		}
	}

	public void BlkShakeStart () {
		// Each call refills the shake time to 1, so repeated hits extend an ongoing shake instead
		// of stacking coroutines.
		blkShCount = 1f;
		if ( blkShFlag ) {
			return;
		}
		StartCoroutine (BlkShakeAct ());
	}

	private IEnumerator BlkShakeAct () {
		blkShFlag = true;
		float shTime = 0.3f;
		// The count goes 1 → 0.7 → 0.4 → 0.1 → -0.2, which gives four 0.3 s shakes. The loop stops
		// early if play ends.
		while ( blkShCount > 0 ) {
			if ( !BattleManager.btlMg.gamePlayFlag ) {
				break;
			}
			blkShCount -= shTime;
			iTween.ShakeScale ( gameObject, iTween.Hash( "y", 0.035f, "time", shTime, "easetype", iTween.EaseType.linear) );
			yield return new WaitForSeconds ( shTime );
		}
		blkShFlag = false;
	}
}
