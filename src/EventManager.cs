/*
 * Steps through conversation rows of the event sheet. EventCheck sets Manager's eventOnFlag and
 * picks the first row whose stageID is the stage about to be played, but only if that stage is
 * past the clears for the current difficulty; EventEndingSet picks the first row with stageID -1.
 * EventLoad shows eventListNow. EventNext moves to the row its nextID names, or leaves for the
 * menu or the battle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Conversations before a stage and the ending: rows of the event sheet, chained by nextID.
/// </summary>
public class EventManager : MonoBehaviour {

	public static EventManager evMg;

	public Entity_EventList eventList;				//会話シート
	public Entity_EventList.Param eventListNow;	//表示中の行

	public Text eventText;			//セリフ
	public Image[] charImg;			//キャラ画像 左がimgName 右がimgName2

	void Awake () {
		evMg = this;
	}

	List<Entity_EventList.Param> Rows () {
		return eventList.sheets[0].list;
	}

	//これから遊ぶステージが未クリアで会話があればオン
	public void EventCheck () {
		Manager.mg.eventOnFlag = false;
		BattleManager bm = BattleManager.btlMg;
		// Difficulty runs from 1, so it indexes at difficulty - 1. With difficulty 2 and 4 clears,
		// stage 4 returns here and stage 5 is searched.
		if ( bm.stageNum <= Manager.mg.totalStageClearNum[bm.difficulty - 1] ) {
			return;
		}
		foreach ( Entity_EventList.Param p in Rows () ) {
			if ( p.stageID == bm.stageNum ) {
				eventListNow = p;
				Manager.mg.eventOnFlag = true;
				return;
			}
		}
	}

	//エンディングの最初の行
	public void EventEndingSet () {
		foreach ( Entity_EventList.Param p in Rows () ) {
			if ( p.stageID == -1 ) {
				eventListNow = p;
				return;
			}
		}
	}

	public void EventLoad () {
		eventText.text = eventListNow.text;
		charImg[0].sprite = Resources.Load<Sprite> ("Images/" + eventListNow.imgName);
		charImg[1].sprite = Resources.Load<Sprite> ("Images/" + eventListNow.imgName2);
		//話している方(charID 1か2)を明るく
		for ( int i = 0; i < charImg.Length; i++ ) {
			charImg[i].color = eventListNow.charID == i + 1 ? new Color (1f, 1f, 1f) : new Color (0.5f, 0.5f, 0.5f);
		}
		// A charID outside 1 to 2 leaves both images dimmed and shakes neither.
		if ( eventListNow.charID < 1 || eventListNow.charID > charImg.Length ) {
			return;
		}
		GameObject speaker = charImg[eventListNow.charID - 1].gameObject;
		switch ( eventListNow.moveID ) {
		case 1:	//跳ねる
			iTween.ShakeScale (speaker, iTween.Hash ("y", 0.1f, "time", 0.3f));
			break;
		case 2:	//震える
			iTween.ShakeScale (speaker, iTween.Hash ("x", 0.1f, "time", 0.5f));
			break;
		}
	}

	//タップで次の行へ 最後なら戦闘へ(エンディングならロード画面を経てメニューへ)
	public void EventNext () {
		// Taps are ignored while a fade runs.
		if ( Manager.mg.fadeFlag ) {
			return;
		}
		// A nextID that matches no row ends the conversation.
		foreach ( Entity_EventList.Param p in Rows () ) {
			if ( p.eventID == eventListNow.nextID ) {
				eventListNow = p;
				EventLoad ();
				return;
			}
		}
		if ( eventListNow.stageID == -1 ) {
			Manager.mg.LoadStart (10);
		} else {
			Manager.mg.FadeStart (20);
		}
	}
}
