/*
 * An enemy that chases a lagging follow point near the player, stays on the z = 0 plane, and fires
 * bursts of bullets once in range. A hit from a wq-tagged weapon costs HP equal to the impact
 * speed / 5 plus the weapon's base damage. At zero HP it credits coins, spawns effects and coin
 * objects, and reports the kill to gameManage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class enemy : MonoBehaviour
{
    public float HP;
    public float atkDist;
    public float atkCD;
    public float atkCD2;
    public float atkCount_bullet = 6;
    public GameObject bullet;
    /// <summary>
    /// The earliest Time.time at which the next burst may start.
    /// </summary>
    float timeTemp;
    Transform targetPoint;
    Rigidbody rig;
    Vector3 pos;
    Transform player;
    gameManage gm;
    public int fireCount;
    public float forceCount;
    public int coinCount;
    public float smoothFollowTime;
    bool gameOverDO;
    bool hitDO;

    // Start is called before the first frame update
    void Start()
    {
        gm = GameObject.FindGameObjectWithTag("gameManage").GetComponent<gameManage>();
        GetComponent<HPshow>().HP = HP;
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        // The enemy steers toward this spawned point rather than the player; the point is given
        // the player as its target and smoothFollowTime as its smoothing time.
        targetPoint = Instantiate(Resources.Load("targetPoint") as GameObject, player.position, Quaternion.identity).transform;
        targetPoint.gameObject.GetComponent<smoothFollow>().smoothTime = smoothFollowTime;
        targetPoint.gameObject.GetComponent<smoothFollow>().target = player;
        rig = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        Vector3 tuozhi = targetPoint.position- transform.position;
        transform.rotation = Quaternion.LookRotation(tuozhi);
        transform.position = new Vector3(transform.position.x,transform.position.y,0);
        // Outside atkDist the enemy thrusts along its facing. Inside it stops thrusting and, if a
        // bullet prefab is set, starts a burst at most once every atkCD seconds.
        if (Vector3.Distance(targetPoint.position, transform.position) >= atkDist)
        {
            rig.AddRelativeForce(Vector3.forward * forceCount);
        }
        else if (bullet != null)
        {
            if (Time.time > timeTemp)
            {
                timeTemp = Time.time + atkCD;
                StartCoroutine(fire());
            }
        }
    }
    IEnumerator fire()
    {
        // A burst is fireCount shots atkCD2 seconds apart, each bullet carrying atkCount_bullet
        // damage.
        for (int x = 0; x < fireCount; x++)
        {

            Instantiate(bullet, transform.position, transform.rotation).GetComponent<bullet>().atkCount = atkCount_bullet;
            Instantiate(Resources.Load("FX/FX_fire")as GameObject, transform.position, transform.rotation);
            yield return new WaitForSeconds(atkCD2);

        }
    }
    private void OnCollisionEnter(Collision collisionInfo)
    {
        if (collisionInfo.gameObject.tag == "wq" && !hitDO)
        {
            // For example, a weapon part moving at 20 units/s deals 4, plus the atkCount of the
            // Weapon on its root object.
            float hpDown = collisionInfo.gameObject.GetComponent<Rigidbody>().velocity.magnitude / 5;
            hpDown += FindUpParent(collisionInfo.transform).gameObject.GetComponent<Weapon>().atkCount;
            GetComponent<HPshow>().hit(hpDown);
            HP -= hpDown;
            // gameOverDO ensures the death handling and kill report run only once, even if more
            // hits arrive before the object is removed.
            if (HP <= 0 && !gameOverDO)
            {
                Die();
                gm.enemyDie();
                gameOverDO = true;
                gm.niceHit();
            }
            Instantiate(Resources.Load("FX/FX_hit") as GameObject, collisionInfo.contacts[0].point, Quaternion.identity);
            // hitDO ignores further weapon contacts for 0.2 seconds, so a single contact does not
            // register repeatedly.
            hitDO = true;
            StartCoroutine(waitHitDO());
        }
    }
    void Die()
    {
        Instantiate(Resources.Load("FX/FX_die") as GameObject, transform.position, Quaternion.identity);
        Instantiate(Resources.Load("jls") as GameObject, transform.position, Quaternion.identity);
        // The whole coinCount is credited through gameManage before the coin objects are spawned.
        gm.coinAdd(coinCount);
        for (int x = 0; x < coinCount; x++)
        {
            Instantiate(Resources.Load("coin") as GameObject, transform.position, Quaternion.identity);
        }
        Destroy(gameObject);
    }
    IEnumerator waitHitDO()
    {
        yield return new WaitForSeconds(0.2f);
        hitDO = false;
    }
    /// <summary>
    /// Recurses up to the top of the hierarchy, so the Weapon component is read from the root of
    /// whichever part was hit.
    /// </summary>
    Transform FindUpParent(Transform zi)
    {
        if (zi.parent == null)
        {
            return zi;
        }
        else return FindUpParent(zi.parent);
    }
}
