/*
 * Draws a health bar above its object with immediate-mode GUI, shown only for a short time after
 * each hit that leaves HP above zero. The owning script sets HP right after spawning, and waitHP
 * records it a moment later as the full value. hit() lowers HP and keeps the bar visible until
 * every 1.5-second timer it started has run out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HPshow : MonoBehaviour
{
    GameObject cameraOBJ;
    float HPAll;
    bool bloodPlayDO;
    int bloodPlayCount;
    [HideInInspector]
    public float HP = 100;
    public Texture2D blood_red;
    public Texture2D blood_black;
    // Start is called before the first frame update
    void Start()
    {
        cameraOBJ = GameObject.FindGameObjectWithTag("camera");
        StartCoroutine(waitHP());

    }
    IEnumerator waitHP()
    {
        // The delay lets the owner assign HP in its own Start before that value is taken as the
        // maximum.
        yield return new WaitForSeconds(0.1f);
        HPAll = HP;
    }
    public void hit(float HPdown)
    {
        HP -= HPdown;
        if (HP > 0)
        {
            bloodPlayDO = true;
            bloodPlayCount++;
            StartCoroutine(waitBloodPlay());
        }

    }
    IEnumerator waitBloodPlay()
    {
        yield return new WaitForSeconds(1.5f);
        // Each hit adds one pending timer, and only the last one to expire hides the bar, so rapid
        // hits keep it on screen.
        if (--bloodPlayCount == 0)
            bloodPlayDO = false;
    }
    private void OnGUI()
    {
        if (bloodPlayDO)
        {
            Vector3 posi = new Vector3(transform.position.x, transform.position.y + 0.8f, transform.position.z);
            Vector2 v1 = cameraOBJ.GetComponent<Camera>().WorldToScreenPoint(posi);
            // GUI coordinates start at the top-left, while WorldToScreenPoint measures y from the
            // bottom, so y is flipped.
            v1 = new Vector2(v1.x, Screen.height - v1.y);
            float baseLength = HPAll / 4;
            if (baseLength < 100)
            {
                baseLength = 100;
            }
            // Length is HPAll/4 with a floor of 100, scaled from a 1280-wide reference. For
            // example, HPAll 200 gives 50, raised to 100, so a 1920-wide screen draws a bar 150 by
            // 15 pixels.
            float length = Screen.width * baseLength / 1280;
            float width = length / 10;
            if (HP < 0)
            {
                HP = 0;
            }
            float BackLen = length * HP / HPAll;
            GUI.DrawTexture(new Rect(v1.x - length / 2, v1.y - width, length, width), blood_black);
            GUI.DrawTexture(new Rect(v1.x - length / 2, v1.y - width, BackLen, width), blood_red);
        }
    }
}
