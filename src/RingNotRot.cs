using UnityEngine;

public class RingNotRot : MonoBehaviour
{
    private Transform trToAlign;
    // Start is called before the first frame update
    void Awake()
    {
        trToAlign = transform.parent;
    }

    // Update is called once per frame
    void Update()
    {
        transform.rotation = Quaternion.Euler(0f, 0f, trToAlign.rotation.z * -1f);
    }
}
