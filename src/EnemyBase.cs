/*
 * Spawns one enemy prefab up to instMaxNum times at instTime intervals. The spawn x and lane come
 * from stage table row dataNum, and a value of -1 in either makes that value random for each
 * spawn. Each new enemy gets its lane and the stage's level before EnemyInit, which scales its
 * stats from them. Once the count is reached, the spawner removes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyBase : MonoBehaviour
{
    public GameObject enemyObj;
    public int instMaxNum;
    public int instNum;
    public int dataNum;
    public float instTime;
    bool posxRand;
    bool lineRand;
    // Use this for initialization
    void Start()
    {
        StartCoroutine("InstEnemyLoop");
    }
    IEnumerator InstEnemyLoop()
    {
        float posX = Manager.mg.stageList.sheets[(int)SearchDatabase.table.stage].list[dataNum].EnPosX;
        int lnum = Manager.mg.stageList.sheets[(int)SearchDatabase.table.stage].list[dataNum].LineNum;
        if (posX == -1f)
        {
            posxRand = true;
        }
        if(lnum == -1)
        {
            lineRand = true;
        }
        while (true)
        {
            instNum++;
            if(posxRand == true)
            {
                // Uses the float overload, so x ranges from the Appear value to 10 inclusive.
                posX = Random.Range((int)SearchDatabase.EnPos.Appear, 10f);
            }
            if(lineRand == true)
            {
                lnum = Random.Range((int)SearchDatabase.root.LineOne, (int)SearchDatabase.root.Max);
            }
            float posY = BattleManager.btlMg.lineY[lnum];
            // Spawns at x 9 or less get a smoke puff and a sound first, and the enemy appears 0.1
            // seconds later.
            if(posX <= 9f)
            { 
                SoundManager.smg.SEPlay((int)SearchDatabase.SEdata.InstBoss, 1f);
                float tweenTime = 0.2f;
                GameObject instSmoke = Instantiate(BattleManager.btlMg.smokeObj, new Vector2(posX, posY), enemyObj.transform.rotation) as GameObject;
                iTween.ScaleTo(instSmoke, iTween.Hash("y", 0f, "time", tweenTime, "easetype", iTween.EaseType.easeOutQuad));
                Destroy(instSmoke, tweenTime);
                yield return new WaitForSeconds(tweenTime * 0.5f);
            }
            //生成処理
            GameObject instObj = Instantiate(enemyObj, new Vector2(posX, posY), enemyObj.transform.rotation) as GameObject;
            Enemy en = instObj.GetComponent<Enemy>();
            en.lineNum = lnum;
            // Equal values keep the first hop on its lane and the shadow still.
            en.lineNumBefore = en.lineNum;
            en.enemyLv = BattleManager.btlMg.stageListNow.EnLv;
            en.EnemyInit();
            // instNum is counted before spawning, so an instMaxNum of 3 spawns three enemies, and
            // 0 or less still spawns one.
            if (instNum >= instMaxNum)
            {
                Destroy(gameObject);
                break;
            }
            yield return new WaitForSeconds(instTime);
        }
    }
    
}
