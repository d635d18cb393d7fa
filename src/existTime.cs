using UnityEngine;

public class existTime : MonoBehaviour
{
    public float eTime = 2f;
    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject, eTime);
    }
}
