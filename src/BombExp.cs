/*
 * Runs one bomb blast. On start it fades to half alpha, grows to exScale and turns 180 degrees
 * over exTime; a coroutine then clears the battle's bombFlag and removes the object. Any enemy it
 * touches meanwhile is knocked back ignoring its resistance, has its collider switched off for
 * exTime, and takes atkNum damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombExp : MonoBehaviour {
    public int atkNum;
    public float knockPow;
    public float exScale;
    public float exTime;
    // Use this for initialization
    void Start () {
        // Start overrides any value set in the Inspector, so every blast deals 1000.
        atkNum = 1000;
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0.5f, "time", exTime));
        iTween.ScaleTo(gameObject, iTween.Hash("x", exScale, "y", exScale, "time", exTime, "easetype", iTween.EaseType.linear));
        iTween.RotateTo(gameObject, iTween.Hash("z", 180f, "time", exTime));
        StartCoroutine("BombFlagCount");
    }
    IEnumerator BombFlagCount()
    {
        yield return new WaitForSeconds(exTime);
        BattleManager.btlMg.bombFlag = false;
        Destroy(gameObject);
    }
    void OnCollisionEnter2D(Collision2D col)
    {
        OnColEnterAction(col.gameObject);
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        OnColEnterAction(col.gameObject);
    }
    void OnColEnterAction(GameObject colObj)
    {
        if (colObj.transform.tag == "Enemy")
        {
            Enemy en = colObj.GetComponent<Enemy>();
            en.KnockBackStart(knockPow, true);
            en.MutekiStart(exTime);
            BattleCommon.AtkEnemyDmgCount(colObj.GetComponent<Enemy>(), atkNum);
        }
    }
}
