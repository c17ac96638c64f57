using UnityEngine;

public class RingNotRot : MonoBehaviour
{
    private Transform trToAllign;
    // Start is called before the first frame update
    void Awake()
    {
        trToAllign = transform.parent;
    }

    // Update is called once per frame
    void Update()
    {
        transform.rotation = Quaternion.Euler(0f, 0f, trToAllign.rotation.z * -1f);
    }
}
