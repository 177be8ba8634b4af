/*
 * Scrolls a looping background of three copies of bgObj to the right at 1 unit per second. A copy
 * that reaches xChNum jumps to xNum left of the copy before it; copy 0 follows copy 2.
 */
using UnityEngine;
using System.Collections;

public class BgScroll : MonoBehaviour {
	public GameObject bgObj;//背景

	public bool scrFlag;	//スクロール開始フラグ
	public float xNum;		//x移動量
	public float xChNum;	//x座標上限
	public GameObject[] bg;//背景オブジェ３枚

	//外部から始動を促させる
	public void ScrollStart () {
		//オブジェ生成
		//nullなら（初回なら）
		if(bg[0] == null){
			for(int i=0;i < 3;i++){
				// Copies start at xNum, 0 and -xNum; with xNum 10 that is 10, 0 and -10.
				bg[i] = Instantiate(bgObj,
					new Vector2(xNum + i * -xNum,0),
					transform.rotation) as GameObject;
				bg[i].transform.parent = gameObject.transform;
			}
		}
		StartCoroutine(BgMove());
	}

	IEnumerator BgMove(){
		//スクロール中だったら
		if(scrFlag){
			// A second start while scrolling only ends here, so a single loop runs.
			yield break;
		}

		scrFlag = true;

		while(scrFlag){
			for(int i=0;i < 3;i++){
				if(bg[i].transform.position.x >= xChNum){
					if(i != 0){
						bg[i].transform.position = new Vector2(bg[i-1].transform.position.x -xNum,
							bg[i].transform.position.y);
					}else{
						bg[i].transform.position = new Vector2(bg[2].transform.position.x - xNum,
							bg[2].transform.position.y);
					}
				}
				//スクロール
				bg[i].transform.position = new Vector2(bg[i].transform.position.x +1f*Time.deltaTime,
					bg[i].transform.position.y);
			}
			yield return new WaitForSeconds(0);
		}
	}
}
