/*
 * Destroys every object that collides with or enters this area, except objects tagged Bullet.
 */
using UnityEngine;

public class DestroyArea : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D col)
    {
        DestroyAct(col.gameObject);
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        DestroyAct(col.gameObject);
    }
    void DestroyAct(GameObject obj)
    {
        if(obj.tag != "Bullet")
            Destroy(obj);
    }
}
