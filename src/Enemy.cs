/*
 * Drives one walking enemy. EnemyInit scales the stats by level, mode and difficulty, then starts
 * ObjMoveCount, which loops until hp runs out. Each cycle may pick a new lane, runs ObjMove (a hop
 * and head sway) alongside ObjMoveX (leftward drift while airborne), then waits; frozen enemies
 * use iceTime and iceSpd instead. Hits arrive through KnockBackStart and MutekiStart, and touching
 * the base or a block item damages it and bounces the enemy back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Enemy : MonoBehaviour
{
    public int enemyId;
    public int enemyLv;
    public int dropMoney;
    public int enemyHpMax;
    public int enemyHp;
    public int enemyAtk;
    public float moveXspeed;
    public float jumpYpow;
    public float resiKb;
    public bool jumpFlag;
    public bool iceFlag;
    public bool bossFlag;
    public float waitTime;
    public float iceTime;
    public float iceSpd;
    /// <summary>
    /// The unfrozen wait per cycle. It is captured when ObjMoveCount starts so waitTime can be
    /// swapped to iceTime and back.
    /// </summary>
    public float waitTimeDef;
    float tweenTime;
    public int lineNum;
    /// <summary>
    /// The lane before the last change. ObjMove compares it with lineNum to choose the hop shape
    /// and whether the shadow moves.
    /// </summary>
    public int lineNumBefore;
    /// <summary>
    /// Percent chance per cycle to change lane. Random.Range(0, 100) yields 0 to 99, so a value of
    /// 30 means 30 percent.
    /// </summary>
    public int rootChangeRate;
    public GameObject headObj;
    public GameObject accObj;
    public GameObject shadowObj;
    public GameObject dmgTxtObj;
    public Sprite[] walkSp;
    SpriteRenderer enSp;
    SpriteRenderer headSp;
    SpriteRenderer accSp;
    // Use this for initialization
    public void EnemyInit()
    {
        // Endless mode adds the number of cleared waves to the level, so later waves scale harder.
        if(BattleManager.btlMg.gameMode == (int)SearchDatabase.mode.EndlessMode)
        {
            enemyLv += BattleManager.btlMg.clearWaveNum;
        }
        int difnum = BattleManager.btlMg.difficulty;
        // Growth per level: difficulty 1 gives 5 percent per level, and each further step adds 2
        // percent. With hp 100, level 10 and difficulty 3, the factor is 0.09, so hp becomes 190
        // before the multiplier below.
        float difpow = 0.05f + (difnum - 1) * 0.02f;
        //ステータスを敵のレベルに応じて上昇させる
        float hpadd = enemyHp * (enemyLv * difpow);
        float atkadd = enemyAtk * (enemyLv * difpow);
        float moneyadd = dropMoney * (enemyLv * 0.01f);
        float resiadd = resiKb * (enemyLv * 0.01f);
        // Each level shortens the wait by 1 percent, so at level 100 the wait reaches zero.
        float waitadd = waitTime * (enemyLv * 0.01f);
        enemyHp = enemyHp + (int)hpadd;
        enemyAtk = enemyAtk + (int)atkadd;
        if(BattleManager.btlMg.gameMode == (int)SearchDatabase.mode.StageMode)
        {
            dropMoney = dropMoney + (int)moneyadd;
        }
        resiKb = resiKb + resiadd;
        waitTime = waitTime - waitadd;
        // Higher difficulties multiply hp and attack outright, so the 190 hp above becomes 570 at
        // difficulty 3. Speed also grows by 0.02 per difficulty step.
        if(BattleManager.btlMg.difficulty > 1)
        {
            float spdpow = (difnum - 1f) * 0.02f;
            moneyadd = dropMoney * ((difnum - 1f) * 0.2f);
            enemyHp = enemyHp * difnum;
            enemyAtk = enemyAtk * difnum;
            moveXspeed += spdpow;
            dropMoney = dropMoney + (int)moneyadd;
            resiKb = resiKb + resiKb * ((difnum - 1f) * 0.1f);
        }
        enemyHpMax = enemyHp;
        // Unparents the shadow so it does not follow the hop; ObjMoveX and KnockBackStart move it
        // by hand.
        shadowObj.transform.parent = null;
        enSp = GetComponent<SpriteRenderer>();
        headSp = headObj.GetComponent<SpriteRenderer>();
        if (accObj != null)
        {
            accSp = accObj.GetComponent<SpriteRenderer>();
        }
        tweenTime = 1f;
        StartCoroutine("ObjMoveCount");
    }
    IEnumerator ObjMoveCount()
    {
        // Higher lanes draw behind lower ones: a lane y of 2 gives order 60 and a lane y of -1
        // gives 120. The head and accessory sit one and two above the body.
        enSp.sortingOrder = 100 - ((int)BattleManager.btlMg.lineY[lineNum] * 20);
        headSp.sortingOrder = enSp.sortingOrder + 1;
        if(accObj != null)
        {
            accSp.sortingOrder = headSp.sortingOrder + 1;
        }
        waitTimeDef = waitTime;
        while (enemyHp > 0)
        {
            if(iceFlag == true)
            {
                waitTime = iceTime;
            }
            else
            {
                waitTime = waitTimeDef;
            }
            if(rootChangeRate > Random.Range(0, 100))
            {
                lineNumBefore = lineNum;
                lineNum = Random.Range((int)SearchDatabase.root.LineOne, (int)SearchDatabase.root.Max);
                enSp.sortingOrder = 100 - ((int)BattleManager.btlMg.lineY[lineNum] * 20);
                headSp.sortingOrder = enSp.sortingOrder + 1;
                if(accObj != null)
                {
                    accSp.sortingOrder = headSp.sortingOrder + 1;
                }
            }
            // ObjMove must start first, because it sets jumpFlag before its first yield. Otherwise
            // ObjMoveX would find the flag false and skip straight to the landing snap.
            StartCoroutine("ObjMove");
            StartCoroutine("ObjMoveX");
            if(iceFlag == false)
            {
                yield return new WaitForSeconds(tweenTime + waitTime);
            }
            // While frozen, each wait uses iceTime and the flag then clears. A hit during the wait
            // sets the flag again and repeats the wait.
            while (iceFlag == true)
            {
                yield return new WaitForSeconds(tweenTime + iceTime);
                iceFlag = false;
            }
        }
    }
    IEnumerator ObjMove()
    {
        float posY = transform.position.y;
        jumpFlag = true;
        enSp.sprite = walkSp[1];
        iTween.RotateTo(headObj, iTween.Hash("z", -10f, "time", tweenTime * 0.5f, "easetype", iTween.EaseType.easeOutQuad));
        if (lineNum != lineNumBefore && shadowObj != null)
        {
            iTween.MoveTo(shadowObj, iTween.Hash("y", BattleManager.btlMg.lineY[lineNum], "time", tweenTime, "easetype", iTween.EaseType.easeOutQuad));
        }
        // A move to an equal or lower lane index rises by jumpYpow plus the lane offset, then
        // drops by jumpYpow. Otherwise the enemy rises by jumpYpow, then drops to the new lane's
        // y.
        if (lineNum <= lineNumBefore)
        {
            iTween.MoveAdd(gameObject, iTween.Hash("y", jumpYpow + (BattleManager.btlMg.lineY[lineNum] - posY), "time", tweenTime * 0.5f, "easetype", iTween.EaseType.easeOutQuad));
            yield return new WaitForSeconds(tweenTime * 0.5f);
            iTween.MoveAdd(gameObject, iTween.Hash("y", -jumpYpow, "time", tweenTime * 0.5f, "easetype", iTween.EaseType.easeInQuad));
        }
        else
        {
            iTween.MoveAdd(gameObject, iTween.Hash("y", jumpYpow, "time", tweenTime * 0.5f, "easetype", iTween.EaseType.easeOutQuad));
            yield return new WaitForSeconds(tweenTime * 0.5f);
            iTween.MoveAdd(gameObject, iTween.Hash("y", BattleManager.btlMg.lineY[lineNum] - transform.position.y, "time", tweenTime * 0.5f, "easetype", iTween.EaseType.easeInQuad));
        }
        yield return new WaitForSeconds(tweenTime * 0.5f);
        jumpFlag = false;
        enSp.sprite = walkSp[0];
        // The head sway after landing spans three quarters of waitTime, inside the cycle's wait of
        // tweenTime plus waitTime.
        iTween.RotateTo(headObj, iTween.Hash("z", 10f, "time", waitTime * 0.25f, "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(waitTime * 0.25f);
        iTween.RotateTo(headObj, iTween.Hash("z", 0f, "time", waitTime * 0.25f, "easetype", iTween.EaseType.easeOutQuad));
    }
    IEnumerator ObjMoveX()
    {
        float iceadd = 1;
        // Drifts left each frame only while airborne; a frozen enemy moves at iceSpd times its
        // speed.
        while (jumpFlag == true)
        {
            if(iceFlag == true)
            {
                iceadd = iceSpd;
            }
            else
            {
                iceadd = 1;
            }
            transform.position = new Vector2(transform.position.x - moveXspeed * iceadd * Time.deltaTime, transform.position.y);
            if(shadowObj != null)
            {
                shadowObj.transform.position = new Vector2(transform.position.x, shadowObj.transform.position.y);
            }

            yield return new WaitForSeconds(0f);
        }
        // Snaps onto the lane's exact y to cancel drift from the additive tweens; this is skipped
        // once the enemy is dead.
        if(enemyHp > 0)
        {
            transform.position = new Vector2(transform.position.x, BattleManager.btlMg.lineY[lineNum]);
            if (shadowObj != null)
            {
                shadowObj.transform.position = transform.position;
            }
        }
    }
    public void KnockBackStart(float knockPow, bool baseFlag)
    {
        // The push is at least 1 per unit of knockPow, and non-base hits are reduced by resiKb.
        // Example: speed 0.5, knockPow 2 and resiKb 0.5 move the enemy 1.5 to the right, capped at
        // x 9.
        float backpow = moveXspeed;
        if(backpow < 1f)
        {
            backpow = 1f;
        }
        if(baseFlag == false)
            knockPow -= resiKb;
        if(knockPow > 0)
            transform.position = new Vector2(transform.position.x + backpow * knockPow, transform.position.y);
        if (transform.position.x > 9)
            transform.position = new Vector2(9, transform.position.y);
        if(shadowObj != null)
        {
            shadowObj.transform.position = new Vector2(transform.position.x, shadowObj.transform.position.y);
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
        // Touching the base hurts it by enemyAtk and bounces the enemy back by 1 times its push,
        // ignoring resistance; item blocks below work the same way with a bounce of 2.
        if (colObj.transform.tag == "Base")
        {
            DamageTextSet(enemyAtk, true, colObj);
            BattleManager.btlMg.BaseDamage(enemyAtk);
            BattleManager.btlMg.BaseShakeStart();
            KnockBackStart(1f, true);
        }
        if(colObj.transform.tag == "BlockItem")
        {
            if (colObj != null)
            {
                ItemBlock iBlk = colObj.GetComponent<ItemBlock>();
                DamageTextSet(enemyAtk, true, colObj);
                iBlk.BlockDamage(enemyAtk);
                iBlk.BlkShakeStart();
                KnockBackStart(2f, true);
            }
        }
    }
    public void DamageTextSet(int dmgNum, bool atkFlag, GameObject targetObj)
    {
        Vector2 moveBase = transform.position;
        if(atkFlag == true)
        {
            moveBase = targetObj.transform.position;
        }
        GameObject obj = Instantiate(dmgTxtObj, moveBase, dmgTxtObj.transform.rotation);
        // Because worldPositionStays is false, the spawn position becomes the local position under
        // dmgParentObj.
        obj.transform.SetParent(BattleManager.btlMg.dmgParentObj.transform, false);
        // The prefab needs at least two Text children. Both show the number, and attack text
        // colours them black and red.
        Text[] txt = obj.GetComponentsInChildren<Text>();
        txt[0].text = dmgNum.ToString();
        txt[1].text = dmgNum.ToString();
        if(atkFlag == true)
        {
            txt[0].color = new Color(0f, 0f, 0f);
            txt[1].color = new Color(1f, 0f, 0f);
        }
        float movetime = 1;
        iTween.MoveTo(obj, iTween.Hash("y", obj.transform.position.y + 1, "time", movetime, "easetype", iTween.EaseType.easeOutBack));
        Destroy(obj, movetime);
    }
    public void MutekiStart(float time)
    {
        StartCoroutine("MutekiTime", time);
    }
    /// <summary>
    /// Disables the collider for time seconds, counted down by frame time, so no collision
    /// callbacks reach this enemy in the meantime.
    /// </summary>
    IEnumerator MutekiTime(float time)
    {
        Collider2D col = GetComponent<Collider2D>();
        col.enabled = false;
        while (time > 0)
        {
            time -= 1 * Time.deltaTime;
            yield return new WaitForSeconds(0f);
        }
        col.enabled = true;
    }
    public void ShadowDelete()
    {
    }
}
