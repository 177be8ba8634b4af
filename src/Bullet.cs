/*
 * Moves a fired shot and resolves its hits, with bltType choosing the behaviour. BulletInit must
 * be called after spawning because there is no Start: it sets an 8 second lifetime and a
 * type-specific wobble, and for type 2 it starts the target search and seeds spd. Update removes
 * types 0, 1, 3 and 4 once they pass destroyPoint, and types 1 and 4 explode there. FixedUpdate
 * steers type 2 toward contactObj. On touching an enemy, a shot rolls for a critical, deals damage
 * and knock-back, spawns its explosion and plays a hit sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour {
    public int bltLv;
    public int bltType;
    public int bltAtk;
    public float knockPow;
    public float iceTime;
    public float iceSpd;
    public GameObject explosionObj;
    public GameObject searchObj;
    public GameObject contactObj;
    public GameObject hitObj;
    public float destroyPoint;
    /// <summary>
    /// Steering force for type 2. It is seeded from the launch x velocity and raised, up to 30,
    /// while searchFlag is set.
    /// </summary>
    float spd;
    public bool searchFlag;
    /// <summary>
    /// Set by CrtCheck. It makes ExplosionSet add the critical effect and selects the second damage
    /// sound.
    /// </summary>
    bool crtFlag;
    Enemy en;
	// Use this for initialization
	public void BulletInit() {
        Destroy(gameObject, 8f);
        switch (bltType)
        {
            case 0:
                break;
            case 1:
                iTween.ShakeScale(gameObject, iTween.Hash("x", 0.2f, "y", 0.2f, "time", 0.1f, "looptype", iTween.LoopType.pingPong));
                break;
            case 2:
                iTween.ShakeScale(gameObject, iTween.Hash("y", 1f, "time", 0.2f, "looptype", iTween.LoopType.pingPong));
                StartCoroutine("TargetSearch");
                spd = GetComponent<Rigidbody2D>().velocity.x;
                break;
            case 4:
                iTween.ShakeScale(gameObject, iTween.Hash("x", 0.1f, "y", 0.2f, "time", 0.1f, "looptype", iTween.LoopType.pingPong));
                break;
            default:
                break;
        }
	}
	
	// Update is called once per frame
	void Update () {
        switch (bltType)
        {
            case 0:
                if (transform.position.x >= destroyPoint)
                    Destroy(gameObject);
                break;
            case 1:
                if (transform.position.x >= destroyPoint)
                {
                    SoundManager.smg.SEPlay((int)SearchDatabase.SEdata.Giren, 1f);
                    CrtCheck();
                    ExplosionSet();
                    Destroy(gameObject);
                }
                break;
            case 2:
                if (searchFlag)
                {
                    // Ramps at 8 per second up to 30, so a shot launched at 10 reaches the cap
                    // after 2.5 seconds.
                    spd += 8 * Time.deltaTime;
                    if (spd >= 30)
                        spd = 30;
                }
                // The target has vanished, for example because it was destroyed, so the flag is
                // dropped and search rings are spawned again.
                if (searchFlag == true && contactObj == null)
                {
                    searchFlag = false;
                    StartCoroutine("TargetSearch");
                }
                break;
            case 3:
                if (transform.position.x >= destroyPoint)
                    Destroy(gameObject);
                break;
            case 4:
                if (transform.position.x >= destroyPoint)
                {
                    SoundManager.smg.SEPlay((int)SearchDatabase.SEdata.Korin, 0.5f);
                    CrtCheck();
                    ExplosionSet();
                    Destroy(gameObject);
                }
                break;
            default:
                break;
        }
    }
    private void FixedUpdate()
    {
        if (contactObj != null && bltType == 2)
        {
            // Aims from a point 1.5 units below the shot. The force is added on every physics
            // step, so velocity keeps building rather than being set.
            float angle = BattleCommon.GetAim(new Vector2(transform.position.x, transform.position.y - 1.5f), contactObj.transform.position);
            GetComponent<Rigidbody2D>().AddForce(BattleCommon.SetVelocity(angle, spd));
            transform.rotation = Quaternion.Euler(0, 0, angle);
        }
    }
    public void ExplosionSet()
    {
        GameObject instExp = Instantiate(explosionObj, transform.position, transform.rotation) as GameObject;
        // Only these two types pass their stats on; for other types the explosion keeps the
        // prefab's values.
        if(bltType == (int)SearchDatabase.bltdata.Giren || bltType == (int)SearchDatabase.bltdata.Korin)
        {
            Explosion exp = instExp.GetComponent<Explosion>();
            exp.exType = bltType;
            exp.atkNum = bltAtk;
            exp.knockPow = knockPow;
            exp.iceTime = iceTime;
            exp.iceSpd = iceSpd;
        }
        if(crtFlag == true)
        {
            Instantiate(BattleManager.btlMg.crtEfObj, transform.position, transform.rotation);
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
            if(bltType == (int)SearchDatabase.bltdata.Korin)
            {
                hitObj = colObj;
            }
            // The roll runs before damage, so a critical multiplier already applies to this hit
            // and to the explosion spawned below.
            CrtCheck();
            // Unity destroys at the end of the frame, so the rest of this method still runs.
            Destroy(gameObject);
            en = colObj.GetComponent<Enemy>();
            en.KnockBackStart(knockPow, false);
            BattleCommon.AtkEnemyDmgCount(en, bltAtk);
            ExplosionSet();
            if(crtFlag == false)
            {
                SoundManager.smg.SEPlay((int)SearchDatabase.SEdata.Damage, 1f);
            }
            else
            {
                SoundManager.smg.SEPlay((int)SearchDatabase.SEdata.Damage2, 1f);
            }
        }
    }
    void CrtCheck()
    {
        // Random.Range with ints excludes the maximum and yields 1 to 999, so a crtRate of 50 for
        // this type is a 50 in 999 chance.
        if (Random.Range(1, 1000) <= BattleManager.btlMg.crtRate[bltType])
        {
            bltAtk *= BattleManager.btlMg.crtDmgRate;
            knockPow += 1;
            crtFlag = true;
        }
    }
    IEnumerator TargetSearch()
    {
        // Every half second this spawns a search ring that knows this shot through myBltObj and
        // lasts 0.2 seconds; it stops once contactObj is set.
        while (contactObj == null)
        {
            yield return new WaitForSeconds(0.5f);
            GameObject instObj = Instantiate(searchObj, transform.position, transform.rotation) as GameObject;
            instObj.GetComponent<SearchRing>().myBltObj = gameObject;
            Destroy(instObj, 0.2f);
        }
    }
}
