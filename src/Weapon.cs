/*
 * Holds an attack value for a weapon object; it has no per-frame behavior.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public float atkCount;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
   
}
