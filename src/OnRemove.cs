using UnityEngine;

public class OnRemove : MonoBehaviour
{
    public float DelTime;
    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject, DelTime);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
