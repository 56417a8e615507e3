using UnityEngine;

public class AutoRotation : MonoBehaviour
{
    [Header("最大旋轉")]
    public Vector3 Max;

    [Header("最小旋轉")]
    public Vector3 Min;

    Vector3 V3;

    // Start is called before the first frame update
    void Start()
    {
        V3 = new Vector3(Random.Range(Min.x, Max.x), Random.Range(Min.y, Max.y), Random.Range(Min.z, Max.z));
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(V3);
    }
}
