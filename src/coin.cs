using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class coin : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        transform.eulerAngles += new Vector3(0, 0, Random.Range(0, 360));
        StartCoroutine(waitForce());
    }
    IEnumerator waitForce()
    {
        yield return new WaitForSeconds(0.01f);

        GetComponent<Rigidbody>().AddRelativeForce(Vector3.up*300);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
