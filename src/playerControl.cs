/*
 * Turns mouse or touch drags into hero movement and tracks the hero's health. Start reads the
 * saved body and weapon indices, then spawns the weapon hinged to this body, and a coroutine stops
 * the weapon's parts from colliding with the hero. Update moves the hero by the drag offset and
 * polls the manager's restart flag, while HPdown and OnCollisionStay handle hits and arena edges.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class playerControl : MonoBehaviour {
    /// <summary>
    /// Indexed by the saved body choice, giving the starting health for each body.
    /// </summary>
    public float[] HealthByBody;
    [HideInInspector]
    public float HP;
    public float mouseMove;
    public GameObject[] Weapons;
    public SpriteRenderer body;
    public Sprite[] bodyImage;
    private Transform player;
    private Camera cameraObj;
    private Vector2 posMouseDown;
    private Vector2 posMouseMove;
    /// <summary>
    /// Hero position saved when the last drag ended; it starts at the origin, so the first drag is
    /// measured from there.
    /// </summary>
    private Vector3 playerPosTemp;
    private gameManage gm;
    private GameObject wqTemp;

    /// <summary>
    /// 平滑移动所需的时间
    /// </summary>
    public float smoothTime = 0.3f;

    /// <summary>
    /// 由于方法的需要，这里需要一个速度估算值
    /// </summary>
    private Vector3 velocity = Vector3.zero;


    // Use this for initialization
    void Start () {
        HP = HealthByBody[PlayerPrefs.GetInt("bodyUse")];
        this.GetComponent<HPshow>().HP = HP;
        cameraObj= GameObject.FindGameObjectWithTag("camera").GetComponent<Camera>();
        player= GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        gm = GameObject.FindGameObjectWithTag("gameManage").GetComponent<gameManage>();
        wqTemp = Instantiate(Weapons[PlayerPrefs.GetInt("wqUse")], transform.position, transform.rotation);
        // Turns the spawned weapon 90 degrees about y, then hinges it to this Rigidbody so it
        // swings with the hero.
        wqTemp.transform.eulerAngles += new Vector3(0, 90, 0);
        wqTemp.GetComponent<HingeJoint>().connectedBody= GetComponent<Rigidbody>();
        body.sprite= bodyImage[PlayerPrefs.GetInt("bodyUse")];
        StartCoroutine(waitFindWq());

    }
    IEnumerator waitFindWq() {
        yield return new WaitForSeconds(0.01f);
        // GetComponentsInChildren includes the weapon root itself; each part tagged wq then
        // ignores the hero's collider, so the weapon cannot push its carrier.
        Transform[] childs= wqTemp.transform.GetComponentsInChildren<Transform>();
        foreach (Transform x in childs)
        {
            if (x.tag == "wq") {
                Physics.IgnoreCollision(x.gameObject.GetComponent<Collider>(), GetComponent<Collider>());
            }
        }
    }

    // Update is called once per frame
    void Update () {
        //鼠标左键按住
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = cameraObj.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.tag== "touchPlane")
                {
                    posMouseDown = new Vector2(hit.point.x, hit.point.y);
                }
            }
        }
        else if (Input.GetMouseButton(0))
        {
            Ray ray = cameraObj.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.tag == "touchPlane")
                {
                    posMouseMove = new Vector2(hit.point.x, hit.point.y);

                    // Target is the saved position plus the drag offset times mouseMove, with z at
                    // 0; e.g. a press at (1,2), a drag to (3,2), mouseMove 2 and a saved (0,0)
                    // give (4,0,0).
                    Vector3 destination = new Vector3(((posMouseMove.x - posMouseDown.x) * mouseMove) + playerPosTemp.x, ((posMouseMove.y - posMouseDown.y) * mouseMove) + playerPosTemp.y, 0);

                    // SmoothDamp eases toward the target over about smoothTime seconds, carrying
                    // velocity between frames.
                    player.position = Vector3.SmoothDamp(player.position, destination, ref velocity, smoothTime);



                }
            }     
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // Saving the release position makes the next drag continue from here rather than from
            // the old base.
            playerPosTemp = player.position;
        }

        // Clearing the flag here makes the health reset run once per restart.
        if (gm.IsRestart) {
            gm.IsRestart = false;
            HP = HealthByBody[PlayerPrefs.GetInt("bodyUse")];
            this.GetComponent<HPshow>().HP = HP;
        }
    }
    /// <summary>
    /// Updates the display and subtracts the damage, ending the game at zero or below; the manager
    /// is told of the hit even then.
    /// </summary>
    public void HPdown(float hpD) {
        this.GetComponent<HPshow>().hit(hpD);
        HP -= hpD;
        if (HP <= 0)
        {
            gameOver();
        }
        gm.hit();
    }
    public void gameOver()
    {
        gm.gameOver();
        Time.timeScale = 0;
    }
    private void OnCollisionStay(Collision other)
    {
        if (other.gameObject.tag == "edge") {
            if (other.gameObject.name == "edgeU")
            {
                // Each edge puts the hero just past its half thickness plus one unit; e.g. edgeU
                // at y 10 with scale y 2 sets y to 8.
                transform.position = new Vector3(transform.position.x, other.transform.position.y - (other.transform.localScale.y / 2 + 1), transform.position.z);
            }
            else if (other.gameObject.name == "edgeD")
            {
                transform.position = new Vector3(transform.position.x, other.transform.position.y + (other.transform.localScale.y / 2 + 1), transform.position.z);
            }
            else if (other.gameObject.name == "edgeL")
            {
                transform.position = new Vector3(other.transform.position.x + (other.transform.localScale.x / 2 + 1), transform.position.y, transform.position.z);
            }
            else if (other.gameObject.name == "edgeR")
            {
                transform.position = new Vector3(other.transform.position.x - (other.transform.localScale.x / 2 + 1), transform.position.y, transform.position.z);
            }
        }
    }
}
