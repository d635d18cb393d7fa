/*
 * A projectile that moves along its own forward axis at speed units per second. When it touches a
 * trigger tagged Player or wq, it spawns a hit effect and destroys itself.
 */
using UnityEngine;

public class bullet : MonoBehaviour
{
    public float speed;
    public float atkCount;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(Vector3.forward*speed*Time.deltaTime);
    }
    private void OnTriggerEnter(Collider other)
    {
        if(other.tag=="Player")
        {
            // Only the Player branch deals damage; a wq-tagged weapon just stops the bullet. The
            // effect is moved 0.5 units toward negative z.
            other.gameObject.GetComponent<playerControl>().HPdown(atkCount);
            Instantiate(Resources.Load("FX/FX_hit")as GameObject,transform.position,Quaternion.identity).transform.position+=new Vector3(0,0,-0.5f);
            Destroy(gameObject);
        }
        else if(other.tag=="wq")
        {
            Instantiate(Resources.Load("FX/FX_hit") as GameObject, transform.position, Quaternion.identity).transform.position += new Vector3(0, 0, -0.5f);
            Destroy(gameObject);
        }
    }
}
