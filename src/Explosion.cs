/*
 * Runs an explosion spawned by a shot, growing to exScale over exTime. Giren blasts also spin,
 * while Korin2 blasts skip the fade and live for iceTime instead of exTime. Every enemy touched
 * takes knock-back reduced by its resistance and atkNum damage, and Korin blasts also freeze it
 * and attach an ice effect.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {
    public int atkNum;
    public int exType;
    public float exScale;
    public float exTime;
    public float knockPow;
    public float iceTime;
    public float iceSpd;
    public GameObject iceExpObj;
    Enemy en;
    // Use this for initialization
    void Start () {
        if(exType != (int)SearchDatabase.bltdata.Korin2)
        {
            iTween.FadeTo(gameObject, iTween.Hash("alpha", 0.5f, "time", exTime));
        }
        iTween.ScaleTo(gameObject, iTween.Hash("x", exScale, "y", exScale, "time", exTime, "easetype", iTween.EaseType.linear));
        if(exType == (int)SearchDatabase.bltdata.Giren)
            iTween.RotateTo(gameObject, iTween.Hash("z", 180f, "time", exTime));
        if (exType != (int)SearchDatabase.bltdata.Korin2)
        {
            Destroy(gameObject, exTime);
        }
        else
        {
            Destroy(gameObject, iceTime);
        }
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
            en = colObj.GetComponent<Enemy>();
            en.KnockBackStart(knockPow, false);
            BattleCommon.AtkEnemyDmgCount(en, atkNum);
            if(exType == (int)SearchDatabase.bltdata.Korin)
            {
                en.iceTime = iceTime;
                en.iceSpd = iceSpd;
                en.iceFlag = true;
                GameObject iceexp = Instantiate(iceExpObj, transform.position, transform.rotation) as GameObject;
                Explosion iceNow = iceexp.GetComponent<Explosion>();
                // Scales by the enemy's normal wait: a waitTimeDef of 2 and an iceTime of 1.5 give
                // 3 seconds. That is the lifetime if this object is Korin2, and its Start runs
                // later, after this value is set.
                iceNow.iceTime = en.waitTimeDef * iceTime;
                iceexp.transform.position = en.transform.position;
                // Parenting makes the ice effect follow the enemy.
                iceexp.transform.parent = en.transform;
            }
        }
    }
}
