using UnityEngine;

public class smoothFollow : MonoBehaviour
{
    /// <summary>
    /// 平滑移动所需的时间
    /// </summary>
    public float smoothTime = 0.3f;
    public Transform target;

    private Vector3 velocity = Vector3.zero;

    // Update is called once per frame
    void Update()
    {
        transform.position = Vector3.SmoothDamp(transform.position, target.position, ref velocity, smoothTime);
    }
}
