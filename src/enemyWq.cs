/*
 * An enemy weapon that deals atkCount to the player on collision. It then ignores further
 * collisions for 0.2 seconds, so one contact counts once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class enemyWq : MonoBehaviour
{
    public float atkCount;
    bool hitDO;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    private void OnCollisionEnter(Collision other)
    {
        if (hitDO)
        {
            return;
        }
        if(other.gameObject.tag=="Player")
        {
            other.gameObject.GetComponent<playerControl>().HPdown(atkCount);
            hitDO = true;
            StartCoroutine(waitHitDO());
        }
    }
    IEnumerator waitHitDO(){
        yield return new WaitForSeconds(0.2f);
        hitDO = false;
    }
}
